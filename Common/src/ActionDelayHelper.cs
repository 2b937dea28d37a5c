/*
 * Waits delayMs (skipped when zero or negative), then runs the action only if the condition
 * returns true at that moment.
 */
using System;
using System.Threading.Tasks;

namespace Common
{
    public class ActionDelayHelper
    {
        public static async Task ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
        {
            if (delayMs > 0)
            {
                await Task.Delay(delayMs);
            }
            if (condition())
            {
                action();
            }
        }
    }
}
