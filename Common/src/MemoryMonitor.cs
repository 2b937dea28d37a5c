using System;
using System.Diagnostics;
using System.Threading;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>Decides from the available and used memory (MB) whether the process is over its limit.</summary>
    public interface IMemoryLimitReachedPolicy
    {
        bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb);
    }

    public class MemoryEventArgs : EventArgs
    {
        public float AvailableMemoryMb;
        public float UsedMemoryMb;
        /// <summary>True when the policy's limit was passed; false when only the system reports high memory load.</summary>
        public bool OverpassMemoryLimit;

        public override string ToString() => $"available {AvailableMemoryMb:0} MB, used {UsedMemoryMb:0} MB";
    }

    /// <summary>Checks the memory every interval and raises MemoryLimitReached when the policy says the limit is passed or the system memory load is high.</summary>
    public class MemoryMonitor : IDisposable
    {
        const float Mb = 1024 * 1024;
        readonly IMemoryLimitReachedPolicy policy;
        readonly int intervalMs;
        readonly Session log;
        readonly Timer timer;

        public event Action<MemoryEventArgs> MemoryLimitReached = a => { };

        public MemoryMonitor(IMemoryLimitReachedPolicy policy, int intervalMs, Session log)
        {
            this.policy = policy;
            this.intervalMs = intervalMs;
            this.log = log;
            timer = new Timer(_ => Check());
        }

        public void Start() => timer.Change(intervalMs, intervalMs);

        public void Stop() => timer.Change(Timeout.Infinite, Timeout.Infinite);

        public void Check()
        {
            var info = GC.GetGCMemoryInfo();
            var args = new MemoryEventArgs
            {
                AvailableMemoryMb = (info.TotalAvailableMemoryBytes - info.MemoryLoadBytes) / Mb,
                UsedMemoryMb = Process.GetCurrentProcess().WorkingSet64 / Mb
            };
            args.OverpassMemoryLimit = policy.IsOutOfMemoryLimit(args.AvailableMemoryMb, args.UsedMemoryMb);
            if (args.OverpassMemoryLimit || (info.HighMemoryLoadThresholdBytes > 0 && info.MemoryLoadBytes >= info.HighMemoryLoadThresholdBytes))
            {
                log?.LogVerbose("MemoryMonitor: " + args);
                MemoryLimitReached(args);
            }
        }

        public void Dispose() => timer.Dispose();
    }
}
