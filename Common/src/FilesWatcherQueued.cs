using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>Watches folders (with subfolders) for created or changed files of the given extensions, queues their paths
    /// and hands the queued, distinct paths to FilesChanged once per interval.</summary>
    public class FilesWatcherQueued : IDisposable
    {
        readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> queue = new List<string>();
        readonly string[] extensions;
        readonly Session log;
        readonly Timer timer;
        bool enabled;

        public event Action<List<string>> FilesChanged = a => { };

        public FilesWatcherQueued(IEnumerable<string> directories, int intervalMs, Session log, string[] extensions)
        {
            this.extensions = extensions;
            this.log = log;
            foreach (var directory in directories)
                AddDirectoryToMonitor(directory);
            timer = new Timer(_ => RaiseQueued(), null, intervalMs, intervalMs);
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                lock (watchers)
                {
                    enabled = value;
                    foreach (var watcher in watchers.Values)
                        watcher.EnableRaisingEvents = value;
                }
            }
        }

        public bool IsDirectoryMonitored(string directory)
        {
            lock (watchers) return watchers.ContainsKey(Path.GetFullPath(directory));
        }

        public void AddDirectoryToMonitor(string directory)
        {
            lock (watchers)
            {
                var path = Path.GetFullPath(directory);
                if (watchers.ContainsKey(path))
                    return;
                var watcher = new FileSystemWatcher(path) { IncludeSubdirectories = true, NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size };
                watcher.Created += OnFileEvent;
                watcher.Changed += OnFileEvent;
                watcher.Renamed += OnFileEvent;
                watcher.Error += (s, e) => log?.LogException("FilesWatcherQueued: " + path, e.GetException());
                watcher.EnableRaisingEvents = enabled;
                watchers[path] = watcher;
            }
        }

        void OnFileEvent(object sender, FileSystemEventArgs e)
        {
            if (extensions == null || extensions.Any(x => e.FullPath.EndsWith(x, StringComparison.OrdinalIgnoreCase)))
                lock (queue) queue.Add(e.FullPath);
        }

        void RaiseQueued()
        {
            List<string> files;
            lock (queue)
            {
                if (queue.Count == 0)
                    return;
                files = queue.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                queue.Clear();
            }
            FilesChanged(files);
        }

        public void Dispose()
        {
            timer.Dispose();
            lock (watchers)
            {
                foreach (var watcher in watchers.Values)
                    watcher.Dispose();
                watchers.Clear();
            }
        }
    }
}
