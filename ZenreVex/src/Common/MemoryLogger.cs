/*
 * Publishes this process's memory figures to the main SmartInspect log session as watched values.
 * Start begins a repeating 10-second timer, and its handler reads used and available memory from
 * MemoryProvider.
 */
using System.Timers;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    public class MemoryLogger
    {
        private Timer timer;
        private readonly MemoryProvider memoryProvider = new MemoryProvider();
        private bool isEnabled;

        public MemoryLogger Start()
        {
            timer = new Timer(10000);
            timer.Elapsed += OnTimedEvent;
            timer.Start();

            return this;
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            LogSessions.Main.WatchDouble("Memory used", memoryProvider.GetUsedMemory());
            LogSessions.Main.WatchDouble("Memory available", memoryProvider.GetAvailableMemoryMb());
        }
    }
}
