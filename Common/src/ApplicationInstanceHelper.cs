using System.Diagnostics;
using System.Threading;

namespace Common
{
    public class ApplicationInstanceHelper
    {
        /// <summary>
        /// Проверит, есть ли другой запущенный экземпляр приложения, и даст ему время закрыться, если он закрывается
        /// </summary>
        /// <returns>
        /// true - если есть, и он не закрывается, или закрылся на данный момент
        /// false - если его нет или он закрылся
        /// </returns>
        public static bool IsAnotherInstanceExisted(int timeToLetAnotherInstanceCloseMs)
        {
            int lettingAnotherInstanceCloseTimeMs = 0;
            while (IsAnotherInstanceExisted())
            {
                // The counter counts 50 ms steps, so 1000 ms allows about 21 checks before true is
                // returned.
                if (lettingAnotherInstanceCloseTimeMs > timeToLetAnotherInstanceCloseMs / 50)
                {
                    return true;
                }
                Thread.Sleep(50);
                // Returns false as soon as the other instance is gone, without waiting for the
                // next loop check.
                if(!IsAnotherInstanceExisted())
                {
                    return false;
                }
                lettingAnotherInstanceCloseTimeMs++;
            }
            return false;
        }

        public static bool IsAnotherInstanceExisted()
        {
            // Matching is by process name only, so any other process with the same name counts as
            // another instance.
            return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1;
        }
    }
}
