/*
 * Sends used memory as a telemetry metric every ten minutes, tagged with whether a manual import
 * is under way. Start arms the timer and subscribes to the import start and stop events, and those
 * events toggle the flag that the timer handler reads.
 */
using System.Collections.Generic;
using System.Timers;
using Common;
using ZenreVex.Import;
using ZenreVex.Telemetry;

namespace ZenreVex.Common
{
    public class MemoryTelemetry
    {
        private readonly MemoryProvider memoryProvider = new MemoryProvider();
        private Timer timer;
        private bool isImporting;

        public MemoryTelemetry Start()
        {
            // 10 * 60 * 1000 ms is 600,000 ms, so one sample is sent every ten minutes, and
            // System.Timers.Timer keeps repeating by default.
            timer = new Timer(10 * 60 * 1000);
            timer.Elapsed += OnTimedEvent;
            timer.Start();
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnManualImportStarted);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnManualImportStopped);

            return this;
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            Telemetric.Main
                .TrackMetric(TeleMetrics.UsedMemoryMb, memoryProvider.GetUsedMemory(),
                    new Dictionary<string, string>() {{TeleProperties.IsImporting, isImporting.ToString()}});
        }

        private void OnManualImportStarted(object obj)
        {
            isImporting = true;
        }

        private void OnManualImportStopped(object obj)
        {
            isImporting = false;
        }
    }
}
