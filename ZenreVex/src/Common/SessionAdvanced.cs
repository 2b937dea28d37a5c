using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;

namespace ZenreVex.Common
{
	/// <summary>
	/// A log session that also reports exceptions to telemetry, and whose *Unique methods log a
	/// message only the first time its title is seen.
	/// </summary>
	public class SessionAdvanced : Session
	{
		private readonly TelemetryClient telemetry;
		private readonly HashSet<string> loggedTitles = new HashSet<string>();

		public SessionAdvanced(SmartInspect parent, string name, TelemetryClient telemetry) : base(parent, name)
		{
			this.telemetry = telemetry;
		}

		public void LogExceptionUnique(string title, Exception ex, object obj = null, Level level = Level.Error)
		{
			if (!IsFirst(title))
				return;
			LogError(level, title + ": " + ex);
			if (obj != null)
				LogObject(level, title, obj);
			telemetry?.TrackException(ex, new Dictionary<string, string> { { "Title", title }, { "Session", Name } });
		}

		public void LogErrorUnqiue(string message, object obj, Level level = Level.Error)
		{
			if (!IsFirst(message))
				return;
			LogError(level, message);
			if (obj != null)
				LogObject(level, message, obj);
		}

		private bool IsFirst(string title)
		{
			lock (loggedTitles)
				return loggedTitles.Add(title ?? string.Empty);
		}
	}
}
