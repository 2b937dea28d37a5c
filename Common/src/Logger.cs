using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace Common
{
    public static class Logger
    {
        public static readonly LoggerSession Main = new LoggerSession(SiAuto.Si, "Common");
    }

    public class LoggerSession : Session
    {
        readonly HashSet<string> loggedTitles = new HashSet<string>();

        public LoggerSession(SmartInspect parent, string name) : base(parent, name)
        {
        }

        /// <summary>Logs the exception only the first time this title is seen.</summary>
        public void LogExceptionUnique(string title, Exception ex, object obj = null, Level level = Level.Error)
        {
            lock (loggedTitles)
                if (!loggedTitles.Add(title)) return;
            LogError(level, title + ": " + ex);
            if (obj != null) LogObject(level, title, obj);
        }
    }
}
