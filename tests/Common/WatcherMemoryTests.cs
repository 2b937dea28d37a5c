using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common;
using Xunit;

namespace Tests.Common
{
    public class FilesWatcherQueuedTests
    {
        [Fact]
        public void QueuesOnlyWatchedExtensionsAndHandsThemOnOnce()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "watcher-" + Guid.NewGuid())).FullName;
            try
            {
                var received = new List<string>();
                var got = new ManualResetEventSlim();
                using (var watcher = new FilesWatcherQueued(new[] { dir }, 200, null, new[] { ".txt" }))
                {
                    watcher.FilesChanged += files => { lock (received) received.AddRange(files); got.Set(); };
                    watcher.Enabled = true;
                    Assert.True(watcher.IsDirectoryMonitored(dir + Path.DirectorySeparatorChar + "."));
                    File.WriteAllText(Path.Combine(dir, "hands.txt"), "a");
                    File.AppendAllText(Path.Combine(dir, "hands.txt"), "b");
                    File.WriteAllText(Path.Combine(dir, "notes.log"), "c");
                    Assert.True(got.Wait(5000));
                    Thread.Sleep(500);
                }
                lock (received)
                    Assert.Equal(new[] { Path.Combine(dir, "hands.txt") }, received);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }

    public class MemoryMonitorTests
    {
        class Policy : IMemoryLimitReachedPolicy
        {
            public bool Result;
            public float Used;
            public bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb)
            {
                Used = usedMemoryMb;
                return Result;
            }
        }

        [Fact]
        public void RaisesWhenThePolicySaysTheLimitIsPassed()
        {
            var policy = new Policy { Result = true };
            var raised = new List<MemoryEventArgs>();
            using (var monitor = new MemoryMonitor(policy, 1000, null))
            {
                monitor.MemoryLimitReached += raised.Add;
                monitor.Check();
            }
            Assert.True(policy.Used > 0);
            Assert.Single(raised);
            Assert.True(raised[0].OverpassMemoryLimit);
        }
    }
}
