// Stand-in for the Gurock SmartInspect logging library, which no registry serves. Only the
// members this program calls. It writes plain text lines to the file named in the
// Connections string ("file(filename=\"...\")"); other connections, such as pipe(), are ignored.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Gurock.SmartInspect
{
    public enum Level { Debug, Verbose, Message, Warning, Error, Fatal, Control }

    public enum LogEntryType { Separator, EnterMethod, LeaveMethod, Message, Warning, Error, Object, Text, Source, Graphic }

    public class SmartInspect
    {
        readonly object writeLock = new object();
        string connections;
        string fileName;

        public SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; set; }
        public bool Enabled { get; set; }
        public Level Level { get; set; } = Level.Debug;

        public string Connections
        {
            get => connections;
            set
            {
                connections = value;
                var m = Regex.Match(value ?? "", "file\\(\\s*filename\\s*=\\s*\"([^\"]+)\"");
                fileName = m.Success ? m.Groups[1].Value : null;
            }
        }

        internal void Write(Session session, Level level, LogEntryType type, string title, string data = null)
        {
            if (!Enabled || level < Level || fileName == null) return;
            var line = new StringBuilder()
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t')
                .Append(AppName).Append('\t').Append(session.Name).Append('\t')
                .Append(level).Append('\t').Append(type).Append('\t').Append(title);
            if (data != null) line.Append('\t').Append(data);
            line.Replace("\r", "").Replace("\n", "\\n");
            lock (writeLock)
            {
                File.AppendAllText(fileName, line.AppendLine().ToString());
            }
        }
    }

    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect("Auto");
        public static readonly Session Main = new Session(Si, "Main");
    }

    public class Session
    {
        readonly Hashtable counters = new Hashtable();

        public Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public SmartInspect Parent { get; }
        public string Name { get; set; }
        public bool Active { get; set; } = true;
        public Level Level { get; set; } = Level.Debug;

        public bool IsOn(Level level = Level.Debug) => Active && level >= Level && Parent != null && Parent.Enabled;

        protected void Send(Level level, LogEntryType type, string title, string data = null)
        {
            if (IsOn(level)) Parent.Write(this, level, type, title, data);
        }

        static string Format(string fmt, object[] args) => args == null || args.Length == 0 ? fmt : string.Format(fmt, args);

        public void LogMessage(string title) => Send(Level.Message, LogEntryType.Message, title);
        public void LogMessage(string fmt, params object[] args) => Send(Level.Message, LogEntryType.Message, Format(fmt, args));
        public void LogVerbose(string title) => Send(Level.Verbose, LogEntryType.Message, title);
        public void LogWarning(string title) => Send(Level.Warning, LogEntryType.Warning, title);
        public void LogWarning(string fmt, params object[] args) => Send(Level.Warning, LogEntryType.Warning, Format(fmt, args));
        public void LogError(string title) => Send(Level.Error, LogEntryType.Error, title);
        public void LogError(string fmt, params object[] args) => Send(Level.Error, LogEntryType.Error, Format(fmt, args));
        public void LogError(Level level, string title) => Send(level, LogEntryType.Error, title);

        public void LogException(Exception e) => LogException(null, e);
        public void LogException(string title, Exception e) =>
            Send(Level.Error, LogEntryType.Error, title ?? e?.Message, e?.ToString());

        public void LogString(string name, string value) => LogString(Level.Message, name, value);
        public void LogString(Level level, string name, string value) => Send(level, LogEntryType.Text, name, value);
        public void LogInt(string name, int value) => Send(Level.Message, LogEntryType.Message, name + " = " + value);
        public void LogObject(string title, object instance) => LogObject(Level.Message, title, instance);
        public void LogObject(Level level, string title, object instance) => Send(level, LogEntryType.Object, title, instance?.ToString());
        public void LogObjectValue(string name, object value) => Send(Level.Message, LogEntryType.Message, name + " = " + value);

        public void LogDictionary(Level level, string title, IDictionary dictionary)
        {
            var sb = new StringBuilder();
            if (dictionary != null)
                foreach (DictionaryEntry e in dictionary) sb.Append(e.Key).Append('=').Append(e.Value).AppendLine();
            Send(level, LogEntryType.Text, title, sb.ToString());
        }

        public void LogStackTrace(string title, StackTrace trace) => Send(Level.Debug, LogEntryType.Text, title, trace?.ToString());

        public void LogSystem() => Send(Level.Message, LogEntryType.Text, "System information",
            $"OS={Environment.OSVersion}; CLR={Environment.Version}; Machine={Environment.MachineName}; Processors={Environment.ProcessorCount}");

        public void LogCustomContext(string title, LogEntryType type, ViewerContext context) =>
            Send(Level.Message, type, title, context?.ViewerData);

        public void EnterMethod(string name) => Send(Level.Message, LogEntryType.EnterMethod, name);
        public void LeaveMethod(string name) => Send(Level.Message, LogEntryType.LeaveMethod, name);
        public void EnterThread(string name) => Send(Level.Message, LogEntryType.EnterMethod, "Thread " + name);
        public void LeaveThread(string name) => Send(Level.Message, LogEntryType.LeaveMethod, "Thread " + name);

        public void WatchInt(string name, int value) => WatchInt(Level.Message, name, value);
        public void WatchInt(Level level, string name, int value) => Send(level, LogEntryType.Text, "Watch " + name, value.ToString());
        public void WatchDouble(string name, double value) => Send(Level.Message, LogEntryType.Text, "Watch " + name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public void WatchString(string name, string value) => Send(Level.Message, LogEntryType.Text, "Watch " + name, value);

        public void IncCounter(string name)
        {
            long value;
            lock (counters)
            {
                value = (counters[name] as long? ?? 0) + 1;
                counters[name] = value;
            }
            Send(Level.Message, LogEntryType.Text, "Watch " + name, value.ToString());
        }

        public void ClearAll() => Send(Level.Control, LogEntryType.Separator, "ClearAll");
    }

    public abstract class ViewerContext
    {
        public abstract string ViewerData { get; }
    }

    public class TextContext : ViewerContext
    {
        protected readonly StringBuilder Data = new StringBuilder();
        public override string ViewerData => Data.ToString();
        public void AppendText(string text) => Data.Append(text);
        public void AppendLine(string line) => Data.Append(line).AppendLine();
    }

    public class DataViewerContext : TextContext
    {
    }

    public class ValueListViewerContext : TextContext
    {
        public void AppendKeyValue(string key, string value) => AppendLine(key + "=" + value);
        public void AppendKeyValue(string key, object value) => AppendLine(key + "=" + value);
    }

    public class InspectorViewerContext : ValueListViewerContext
    {
        public void StartGroup(string group) => AppendLine("[" + group + "]");
    }
}
