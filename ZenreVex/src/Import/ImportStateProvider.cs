
/*
 * Tracks whether a manual import is running by setting a flag on ManualImportStarted and clearing
 * it on ManualImportStopped.
 */
namespace ZenreVex.Import
{
    public class ImportStateProvider
    {
        public bool IsManualImportRunning { get; set; }

        public ImportStateProvider()
        {
            // global:: selects the root Common namespace, because inside ZenreVex.Import a bare
            // Common would resolve to ZenreVex.Common.
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnImportStarted, true);
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnImportFinished, true);
        }

        void OnImportStarted(object obj)
        {
            this.IsManualImportRunning = true;
        }

        void OnImportFinished(object obj)
        {
            this.IsManualImportRunning = false;
        }
    }
}
