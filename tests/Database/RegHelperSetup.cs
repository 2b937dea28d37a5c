using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;

namespace Tests.Database
{
    /// <summary>Hand reads its reg helper once, and IdExtentions its filter and filter group id repositories, as the modules register them at start; tests register them before any hand or id is used.
    /// The hands take theirs at once, so a test that runs the database module does not change it for the others.</summary>
    internal static class RegHelperSetup
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            Workflow.RegisterInstance<ZenreVex.Model.FilterIdRepository>(new FilterIdRepositoryForTests());
            Workflow.RegisterInstance<ZenreVex.Model.FilterGroupsIdRepository>(new ZenreVex.Model.FilterGroupsIdRepositoryForTests());
            RuntimeHelpers.RunClassConstructor(typeof(ZenreVex.ParseAndProcess.Hand).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ZenreVex.ParseAndProcess.HandHelper).TypeHandle);
        }
    }
}
