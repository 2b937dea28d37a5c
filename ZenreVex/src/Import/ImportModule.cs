/*
 * Registers the import services as shared instances in Workflow and subscribes ConfigHeronames.I
 * to auto import. It then starts the auto-import worker on the thread pool, where an exception
 * from its Start is only logged and never reaches Initialize.
 */
using Common;
using ZenreVex.Config;

namespace ZenreVex.Import
{
    public class ImportModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<ILastHandsProvider>(new LastHandsProvider());
            Workflow.RegisterInstance(new PreparedFiltersRepository());
            Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(new ImportStateProvider());
            Workflow.RegisterInstance<IHandsOnTableProvider>(new HandsOnTableProvider());
            Workflow.RegisterInstance(new HandsCounterDataProvider());
            // The background start looks this worker up through Workflow.Get, so it must be
            // registered first.
            Workflow.RegisterInstance(new AutoImportWorker());
            ConfigHeronames.I.SubscribeToAutoImport();

            // Auto import runs off the UI thread from the start; folders added later are picked up by its monitoring timer.
            System.Threading.Tasks.Task.Run(() => Workflow.Get<AutoImportWorker>().Start())
                .ContinueWith(t => ZenreVex.Common.LogSessions.AutoImport.LogException("in AutoImportWorker.Start", t.Exception), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
