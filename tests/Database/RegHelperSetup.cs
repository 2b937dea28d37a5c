using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;

namespace Tests.Database
{
    /// <summary>Hand reads its reg helper once, as DatabaseModule registers it at start; tests register one before any hand is made.</summary>
    internal static class RegHelperSetup
    {
        [ModuleInitializer]
        internal static void Register() => Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
    }
}
