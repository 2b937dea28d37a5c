/*
 * Holds protobuf-serialized settings objects, each reached through a lazily loaded static I. The
 * server settings pick the custom or bundled connection and database name, and the players-list
 * settings hold cash and tournament filters. PlayersCashFilter stores range bounds that start
 * fully open and reports whether all are still at those defaults.
 */
using System;
using Common;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    [Serializable]
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        static ConfigDbServer configDbServer;
        /// <summary>
        /// First access creates and loads the instance; later accesses return the same object.
        /// </summary>
        public static ConfigDbServer I => configDbServer ?? (configDbServer = new ConfigDbServer().Load());

        [ProtoMember(1)]
        public string BundledServerDatabaseName = "CalsaLia3";
        [ProtoMember(2)]
        public bool IsUsingCustomServer;
        [ProtoMember(3)]
        public ServerConnection CustomServerConnection;
        /// <summary>
        /// Not a ProtoMember, so the bundled connection is never saved and always the local server the program starts.
        /// </summary>
        public ServerConnection BundledServerConnection = new ServerConnection { Host = "127.0.0.1", Port = 5433, User = "postgres", PoolSize = 100 };

        /// <summary>
        /// IsUsingCustomServer switches both this and DatabaseName, so connection and name always
        /// come from the same side.
        /// </summary>
        public ServerConnection ServerConnection => IsUsingCustomServer ? CustomServerConnection : BundledServerConnection;

        string customServerDatabaseName;

        public string DatabaseName => IsUsingCustomServer ? CustomServerDatabaseName : BundledServerDatabaseName;

        [ProtoMember(4)]
        public string CustomServerDatabaseName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return customServerDatabaseName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                customServerDatabaseName = value;
            }
        }

        [ProtoMember(5)]
        public string CustomDataDirectory;

        /// <summary>
        /// The custom directory is used only when it is non-blank and its path root exists; the
        /// folder itself need not exist. For example, E:\Data with no E: drive, or a relative path
        /// whose root is empty, falls back to the AppData folder.
        /// </summary>
        public string DataDirectory => !string.IsNullOrWhiteSpace(CustomDataDirectory) && System.IO.Directory.Exists(System.IO.Path.GetPathRoot(CustomDataDirectory)) ? CustomDataDirectory : $@"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\CalsaLia\h2ndb";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigDbServer Load()
        {
            // The old location is relative to the current working directory, so it is found only
            // when the process runs from there.
            var oldPath = System.Environment.CurrentDirectory + @"\Config\DbServer.cg";
            
            // Migrates the legacy file only when nothing exists at Path yet, so an existing new
            // file is never overwritten.
            if (!System.IO.File.Exists(Path) && System.IO.File.Exists(oldPath))
                System.IO.File.Move(oldPath, Path);

            return base.Load();
        }
    }

    [ProtoContract]
    public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
    {
	    static ConfigPlayersList configPlayersList;
	    public static ConfigPlayersList I => configPlayersList ?? (configPlayersList = new ConfigPlayersList().Load());

	    [ProtoMember(1)]
	    public PlayersCashFilter PlayersCashFilter = new PlayersCashFilter();
	    [ProtoMember(2)]
	    public PlayersTournametnsFilter PlayersTournamentsFilter = new PlayersTournametnsFilter();
	    /// <summary>
	    /// IsRequired makes protobuf-net write this bool even when it is false.
	    /// </summary>
	    [ProtoMember(3, IsRequired = true)]
	    public bool IsExpanded;
	    /// <summary>
	    /// Nullable so that no selection (null) stays distinct from an explicit true or false.
	    /// </summary>
	    [ProtoMember(4)]
	    public bool? IsCashSelected;
    }

    [ProtoContract]
    public class PlayersCashFilter
    {
        /// <summary>
        /// The defaults leave every range open: hands run from 0 to infinity, the two percentage
        /// ranges from 0 to 100, and the money and rate ranges are infinite both ways.
        /// </summary>
        [ProtoMember(1)]
        public Range HandsRange = new Range(0, double.PositiveInfinity);
        [ProtoMember(2)]
        public Range VpipRange = new Range(0, 100);
        [ProtoMember(3)]
        public Range PfrRange = new Range(0, 100);
        [ProtoMember(4)]
        public Range WonRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(5)]
        public Range WonEvRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(6)]
        public Range WinRateRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(7)]
        public Range EvWinRateRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(8)]
        public Range WonFromHeroRange = new Range(double.NegativeInfinity, double.PositiveInfinity);

        /// <summary>
        /// True only when every range still matches its initializer default, checked with the Range
        /// helper for that span; narrowing any one bound makes it false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
	        return HandsRange.IsZeroToInf
	               && VpipRange.IsFrom0To100
	               && PfrRange.IsFrom0To100
	               && WonRange.IsInfToInf
	               && WonEvRange.IsInfToInf
	               && WinRateRange.IsInfToInf
	               && EvWinRateRange.IsInfToInf
	               && WonFromHeroRange.IsInfToInf;
        }
    }
}
