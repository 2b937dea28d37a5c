/*
 * Sends usage telemetry to Application Insights through one static TelemetryClient, which the
 * static constructor builds and tags with session, user, device and version context. In
 * development mode the constructor returns early, so Main and TrackedOneTimeEvents stay null.
 * After setup, application-closing and manual-import-started events on the event aggregator are
 * forwarded as tracked events. Callers send events by name, drawn from the TeleEvents string
 * fields, optionally with metrics given as name/value pairs keyed by the TeleMetrics strings. They
 * can also set shared context properties keyed by the TeleProperties strings.
 */
namespace ZenreVex.Telemetry
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using global::Common.CompositeEvents;
    using global::Common.Environment;
    using static global::Common.Workflow;
    using ZenreVex.Import;
    using ZenreVex.Hud;
    using Microsoft.ApplicationInsights;
    using Microsoft.ApplicationInsights.Extensibility.Implementation;

    public class Telemetric
    {
        /// <summary>
        /// Shared client used by every method here; it is only assigned when not in development
        /// mode.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Names already sent through TrackEventOnce during this process run.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Telemetric()
        {
            // Returning here skips all setup, including the event subscriptions.
            if (EnvironmentVariables.DEV_MODE)
            {
                return;
            }

            Main = new TelemetryClient { InstrumentationKey = "YOUR_INSTRUMENTATION_KEY" };
            // A fresh GUID per process start, so each run reports as its own session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            // The fingerprint doubles as both user id and account id, and is also set as a context
            // property below.
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.CurrentVersion;
            // InstalledUICulture is the culture the OS was installed with, not the current user's
            // UI culture.
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            Main.Context.Device.ScreenResolution = ScreenResolution();

            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            // On close, the event carries the HUD properties, and Flush pushes buffered telemetry
            // out before the process ends.
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x => Main.TrackEvent(TeleEvents.ImportStarted));
            TrackedOneTimeEvents = new HashSet<string>();
        }

        // Kept out of the static constructor so that a developer's run, which returns before it,
        // does not load WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string ScreenResolution() => SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // Overwrites any earlier value for the same key; the value is stored as its ToString()
            // text, so a null value throws. Returns Main so calls can be chained.
            Main.Context.Properties[property] = value.ToString();
            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            // Events sent here carry no properties, only the metrics parsed from the pair list.
            Main.TrackEvent(eventName, null, ParseMetrics(metrics));
            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(
            string eventName,
            Dictionary<string, string> properties = null,
            Dictionary<string, double> metrics = null)
        {
            // Deduplication is by name alone for the process lifetime, so a second call with
            // different properties or metrics is dropped.
            if (!TrackedOneTimeEvents.Contains(eventName))
            {
                TrackedOneTimeEvents.Add(eventName);
                Main.TrackEvent(eventName, properties, metrics);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> ParseMetrics(object[] values)
        {
            // Returning null rather than an empty dictionary sends the event with no metrics.
            if (values == null || values.Length == 0)
            {
                return null;
            }

            var metrics = new Dictionary<string, double>();

            // Reads even slots as names and odd slots as values: ("Total hands", 300, "Hands per
            // second", "12.5") gives {Total hands: 300, Hands per second: 12.5}. An odd count
            // throws IndexOutOfRangeException on the last name, and a repeated name throws from
            // Dictionary.Add.
            for (int i = 0; i < values.Length; i += 2)
            {
                // Invariant culture makes a string value like "12.5" parse with a dot separator
                // whatever the machine locale; a non-string name fails the cast.
                metrics.Add((string)values[i], Convert.ToDouble(values[i + 1], CultureInfo.InvariantCulture));
            }

            return metrics;
        }
    }

    /// <summary>
    /// Keys for context properties set through SetContextProperty; FingerPrint is set by the static
    /// constructor.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint = "Finger print";
        public static string SerialKey = "Serial key";
        public static string PosgressPasswordType = "Postgress password";
        public static string HasActiveTrial = "Has active trial";
        public static string HasExpiredTrial = "Has expired trial";
        public static string HasSerialKey = "Has Serial Key";
        public static string HasActiveSubscription = "Has active subscription";
        public static string HasExpiredSubsctiption = "Has expired subscription";
        public static string NLMaxBB = "NL max bb";
        public static string LimMaxBB = "LIM max bb";
        public static string TrnyMaxBuyIn = "Tourney max buy-in";
        public static string SideTrackerAIDatabase = "Side tracker ai database";
        public static string SideTrackerDatabase = "Side tracker database";
        public static string IsImporting = "Is importing";
        public static string PgVersion = "PostgreSQL version";
    }

    /// <summary>
    /// Metric names meant for the name slots of TrackEvent's pair list.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec = "App loading (sec)";
        public static string PlayersInDatabaseCount = "Player in db count";
        public static string FirstActivePlayerHandsCount = "First active player hands count";
        public static string SecondActivePlayerHandsCount = "Second active player hands count";
        public static string ThirdActivePlayerHandsCount = "Third active player hands count";
        public static string ReplayerCustomProfilesCount = "Replayer custom profiles count";
        public static string HandsInDatabaseTotal = "Hands in db total";
        public static string TrialDaysLeft = "Trial days left";
        public static string DaysSubscriptionLeft = "Days subscription left";
        public static string DaysWhenSubscriptionExpired = "Days subscription expired";
        public static string MaxTablesCount = "Max tables count";
        public static string MostOftenTablesCount = "Most often tables count";
        public static string MainRoom = "Main room";
        public static string HandsPerSecond = "Hands per second";
        public static string TotalHands = "Total hands";
        public static string ErrorsCount = "Errors count";
        public static string AvailableMemoryMb = "Available memory (mb)";
        public static string UsedMemoryMb = "Used memory (mb)";
        public static string ConvertionFromOldTime = "Convertion from old (ms)";
    }

    /// <summary>
    /// Event names passed to TrackEvent and TrackEventOnce; the static constructor itself sends
    /// ApplicationClosing and ImportStarted.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted = "Application started";
        public static string MainWindowLoaded = "Main window loaded";
        public static string ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
        public static string StartupDbDialogFailed = "Database dialog failed on startup";
        public static string LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
        public static string ApplicationClosing = "Application closing";
        public static string HudShown = "Hud shown";
        public static string EditorOpened = "Editor opened";
        public static string FilterEditorOpened = "Filter editor opened";
        public static string CustomFilterTested = "Custom filter tested";
        public static string CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
        public static string ImportFromSideDatabaseStarted = "Import from side database started";
        public static string ImportStarted = "Import started";
        public static string LightImportCompleted = "Light import completed";
        public static string LightImportStopped = "Light import stopped";
        public static string BuildStatsCompleted = "Build stats completed";
        public static string BuildStatsStopped = "Build stats stopped";
        public static string MemoryLimitReahed = "Memory limit reached";
        public static string RunNotFromAdmin = "Run not from admin";
    }

    public class SessionMetrics
    {

    }

}
