using System.Runtime.CompilerServices;
using Common;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace Tests.Database
{
    /// <summary>Hand reads its reg helper once, and IdExtentions its filter and filter group id repositories, as the modules register them at start; tests register them before any hand or id is used.
    /// The hands take theirs at once, so a test that runs the database module does not change it for the others.
    /// The model module loads its repositories, factories and proxy providers first, as at start, over a database of its own and a data folder
    /// of its own (its protobuf metadata names WPF types, which don't load here); the short ids it loads from that database give way to the tests' ones.</summary>
    internal static class RegHelperSetup
    {
        [ModuleInitializer]
        internal static void Register()
        {
            // Module initializers run in no set order; the program's developer mode comes first.
            TestRun.DevMode();
            LoadModelRepositories();
            Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            Workflow.RegisterInstance<FilterIdRepository>(new FilterIdRepositoryForTests());
            Workflow.RegisterInstance<FilterGroupsIdRepository>(new FilterGroupsIdRepositoryForTests());
            RuntimeHelpers.RunClassConstructor(typeof(ZenreVex.ParseAndProcess.Hand).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ZenreVex.ParseAndProcess.HandHelper).TypeHandle);
        }

        /// <summary>The data folder is the working folder the first time the program reads it, as in the program.</summary>
        private static void LoadModelRepositories()
        {
            var cwd = System.Environment.CurrentDirectory;
            System.Environment.CurrentDirectory = System.IO.Directory.CreateTempSubdirectory("zv-data-").FullName;
            // Developer mode makes no telemetry client; the module reports to one that sends nothing.
            ZenreVex.Telemetry.Telemetric.Main = new TelemetryClient(new TelemetryConfiguration { DisableTelemetry = true });
            try
            {
                using (new TestDatabase())
                    new ModelModule().LoadRepositories();
            }
            finally
            {
                ZenreVex.Telemetry.Telemetric.Main = null;
                System.Environment.CurrentDirectory = cwd;
            }
        }
    }
}
