/*
 * Sets up the application's SmartInspect logging: a fixed set of named sessions, plus sessions
 * created on demand per table name, per window handle and per player-and-table pair. The static
 * constructor builds every session and cache before any member is used. Enable then points the
 * shared SiAuto.Si instance at a pipe and a rotating log file, and applies the current logging
 * config. Enable also subscribes to config changes, so the switches stay in sync at runtime. All
 * three on-demand caches share one lock, so concurrent callers always get the same session for the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Poker;
using ZenreVex.Telemetry;
using ZenreVex.Config;


namespace ZenreVex.Common
{
  public class LogSessions
  {
    public static SessionAdvanced Main;
    public static SessionAdvanced Network;
    public static SessionAdvanced Import;
    public static SessionAdvanced AutoImport;
    public static SessionAdvanced Database;
    public static SessionAdvanced UserActions;
    public static SessionAdvanced  Hud;
    public static SessionAdvanced Config;
    public static SessionAdvanced Replayer;
    public static SessionAdvanced RangeResearch;
    public static SessionAdvanced Notes;
    public static SessionAdvanced Editor;
    public static SessionAdvanced FilterEditor;
    public static SessionAdvanced SideSoftwareMessages;

    /// <summary>
    /// Caches for on-demand sessions, keyed by table name, window handle and player-and-table pair;
    /// only access them while holding dictioanryLockObj.
    /// </summary>
    static Dictionary<string, SessionAdvanced> nicknameTableSes;
    static Dictionary<IntPtr, SessionAdvanced> wndhandleSes;
    static Dictionary<NicknameTablePair, SessionAdvanced> playerTableSes;

    static object dictioanryLockObj;

    /// <summary>
    /// Used as a dictionary key through the default struct equality, so two pairs match when both
    /// the room and the table name are equal.
    /// </summary>
    struct NicknameTablePair
    {
      public NicknameRoom playerRoom;
      public string tableName;
    }
    
    public static void Enable()
    {

      string logsPath;

      const int PipeMaxSize = 1000;

      #region LOGS INIT
      const string LogsDirName = "logs";
      // The log folder is relative to the current directory, not the executable's folder, so it
      // moves if the process starts elsewhere.
      logsPath = Environment.CurrentDirectory + "\\" + LogsDirName;
      DirectoryHelper.CreateIfNotExists(logsPath);
      logsPath += @"\logs.sil";

      // Sends each log entry both to a named pipe for live viewing and to a file that rotates
      // weekly and is capped at PipeMaxSize megabytes (1000 MB).
      SiAuto.Si.Connections = string.Format("pipe(), file(filename=\"{0}\", maxsize=\"{1}MB\", rotate=weekly)",
                                            logsPath, PipeMaxSize);
      SiAuto.Si.AppName = "CalsaLia";
      SiAuto.Si.Enabled = true;

      SiAuto.Main.ClearAll();

      // Applies the current settings once, then again on every later change, so the session
      // switches never lag behind the config.
      OnLoggingConfigChanged(ConfigLogging.I);
      EventAggregator.GetEvent<SingletonChanged<ConfigLogging>>().Subscribe(OnLoggingConfigChanged);
      #endregion
    }
        
    static void OnLoggingConfigChanged(ConfigLogging x)
    {

      #region Logs
      Main.LogString("ConfigLogging", JsonHelper.Serialize(x));
      // Every cached per-table, per-window and per-player session follows the HUD logging switch,
      // the same rule the Get methods apply when they create sessions.
      LinqExtensions.ForEach(nicknameTableSes.Values, s => s.Active = ConfigLogging.I.EnableHudLogging);
      LinqExtensions.ForEach(wndhandleSes.Values, s => s.Active = ConfigLogging.I.EnableHudLogging );
      LinqExtensions.ForEach(playerTableSes.Values, s => s.Active = ConfigLogging.I.EnableHudLogging);
      
      AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
      Database.Active = ConfigLogging.I.EnableDatabaseLogging;
      Hud.Active = ConfigLogging.I.EnableHudLogging;
      #endregion
    }

    public static void OnStart()
    {

      #region Logs

      // Writes startup diagnostics through Main: system info, the executable's file version, the
      // thread cultures and the configured languages.
      Main.LogSystem();
      Main.LogString("Version",
                     FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalsaLia.exe")).FileVersion);
      Main.LogObject("CurrentCulture", System.Threading.Thread.CurrentThread.CurrentCulture.ToString());
      Main.LogObject("CurrentUICulture", System.Threading.Thread.CurrentThread.CurrentUICulture.ToString());
      Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
      Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
      
      #endregion
    }

    /// <summary>
    /// Runs before any static member is touched, so Enable and the Get methods can rely on the
    /// sessions, dictionaries and lock existing.
    /// </summary>
    static LogSessions()
    {
      Main = new SessionAdvanced(SiAuto.Si, "Main", Telemetric.Main);
      Network = new SessionAdvanced(SiAuto.Si, "Network", Telemetric.Main);
      Import = new SessionAdvanced(SiAuto.Si, "Import", Telemetric.Main);
      AutoImport = new SessionAdvanced(SiAuto.Si, "AutoImport", Telemetric.Main);
      Database = new SessionAdvanced(SiAuto.Si, "Database", Telemetric.Main);
      UserActions = new SessionAdvanced(SiAuto.Si, "UserActions", Telemetric.Main);
      Hud = new SessionAdvanced(SiAuto.Si, "Hud", Telemetric.Main);
      Config = new SessionAdvanced(SiAuto.Si, "Config", Telemetric.Main);
      Replayer = new SessionAdvanced(SiAuto.Si, "Replayer", Telemetric.Main);
      RangeResearch = new SessionAdvanced(SiAuto.Si, "RangeResearch", Telemetric.Main);
      Notes = new SessionAdvanced(SiAuto.Si, "Notes", Telemetric.Main);
      Editor = new SessionAdvanced(SiAuto.Si, "Editor", Telemetric.Main);
      FilterEditor = new SessionAdvanced(SiAuto.Si, "FilterEditor", Telemetric.Main);
      // The session's display name "Messages" differs from its field name.
      SideSoftwareMessages = new SessionAdvanced(SiAuto.Si, "Messages", Telemetric.Main);
      

      nicknameTableSes = new Dictionary<string, SessionAdvanced>();
      wndhandleSes = new Dictionary<IntPtr, SessionAdvanced>();
      playerTableSes = new Dictionary<NicknameTablePair, SessionAdvanced>();

      dictioanryLockObj = new object();
    }
        
    /// <summary>
    /// Returns the cached session for the pair or creates one named "nickname,table". Doing the
    /// lookup and insert under one lock stops two threads from adding the same key, which would
    /// make Add throw.
    /// </summary>
    public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
    {
      NicknameTablePair key;
      key.playerRoom = player;
      key.tableName = tableName;

      lock (dictioanryLockObj)
      {
        SessionAdvanced s;
        if (playerTableSes.TryGetValue(key, out s))
        {
          return s;
        }

        s = new SessionAdvanced(SiAuto.Si, player.Nickname + "," + tableName, Telemetric.Main);
        s.Active = ConfigLogging.I.EnableHudLogging;
        playerTableSes.Add(key, s);

        return s;
      }
    }

    public static SessionAdvanced GetTableSession(IntPtr tableHwnd)
    {
      lock (dictioanryLockObj)
      {
        SessionAdvanced s;
        if (wndhandleSes.TryGetValue(tableHwnd, out s))
        {
          return s;
        }

        // Named by the handle's numeric value, and created with no telemetry sink, unlike the
        // other sessions.
        s = new SessionAdvanced(SiAuto.Si, tableHwnd.ToString(), null);
        s.Active = ConfigLogging.I.EnableHudLogging;
        wndhandleSes.Add(tableHwnd, s);

        return s;
      }
    }

    public static SessionAdvanced GetSession(string tableName)
    {
      lock (dictioanryLockObj)
      {
        SessionAdvanced ses;

        // A null name would make TryGetValue throw. Mapping it to a fixed placeholder means all
        // null-name callers share one session.
        tableName = tableName ?? "Null TableNameMask";

        if (nicknameTableSes.TryGetValue(tableName, out ses))
        {
          return ses;
        }

        ses = new SessionAdvanced(SiAuto.Si, tableName, Telemetric.Main);
        ses.Active = ConfigLogging.I.EnableHudLogging;
        nicknameTableSes.Add(tableName, ses);

        return ses;
      }
    }

    /// <summary>
    /// Logs an exception caught where nothing else can be done with it.
    /// </summary>
    public static void HandleException(Exception exc)
    {
      Main.LogException("Unhandled exception", exc);
      // Telemetric.Main may be null, in which case only the local log records the exception.
      Telemetric.Main?.TrackException(exc);
    }

    /// <summary>
    /// Looks in the table-name cache first and falls back to the player-table cache only if nothing
    /// was removed there. The window-handle cache is not searched. The cast throws if ses is not a
    /// SessionAdvanced.
    /// </summary>
    public static void RemoveSession(Session ses)
    {
      lock (dictioanryLockObj)
      {
        if (!nicknameTableSes.RemoveFirstValue((SessionAdvanced) ses))
          playerTableSes.RemoveFirstValue((SessionAdvanced) ses);
      }
    }
  }
}
