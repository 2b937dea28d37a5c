/*
 * Resolves an IRegHelper from Workflow on first access and keeps it in a static field for later
 * calls.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class RegHelperProvider
    {
        private static IRegHelper _regHelper;

        public static IRegHelper Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _regHelper ?? (_regHelper = Workflow.Get<IRegHelper>());
            }
        }
    }
}
