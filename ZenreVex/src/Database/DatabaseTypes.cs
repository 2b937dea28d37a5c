using System;
using Common;
using Npgsql;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Database
{
    /// <summary>
    /// Kinds of database the program reads hands from: Hold'em Manager 1 and 2, PokerTracker 4, and this program's old and current format.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        HM1 = 1,
        HM2 = 2,
        PT4 = 4,
        H2N2 = 8,
        H2N3 = 16
    }

    public enum SideTrackers
    {
        HM2,
        HM1,
        PT4
    }

    public interface IDBService
    {
        string DatabaseName { get; set; }
        ServerConnection ServerConnection { get; set; }
        bool VerifyDatabaseType(NpgsqlConnection conn);
        NpgsqlConnection GetConnection();
    }

    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, Model.GameTypeOption gameTypeOption);
    }

    public interface IHandsProvider
    {
        Hand GetHand(int idInDatabase);
    }

    [ProtoContract]
    public class PlayersTournametnsFilter
    {
        [ProtoMember(1)]
        public Range HandsRange = new Range(0, double.PositiveInfinity);
        [ProtoMember(2)]
        public Range VpipRange = new Range(0, 100);
        [ProtoMember(3)]
        public Range PfrRange = new Range(0, 100);
        [ProtoMember(4)]
        public Range WonRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(5)]
        public Range RoiRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
        [ProtoMember(6)]
        public Range TournamentsCountRange = new Range(0, double.PositiveInfinity);

        /// <summary>
        /// Default means every range is left at its widest.
        /// </summary>
        public bool IsDefault()
        {
            return HandsRange.IsZeroToInf
                   && VpipRange.IsFrom0To100
                   && PfrRange.IsFrom0To100
                   && WonRange.IsInfToInf
                   && RoiRange.IsInfToInf
                   && TournamentsCountRange.IsZeroToInf;
        }
    }
}

namespace ZenreVex.Database
{
    public interface IDatabaseDialogService
    {
        DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog = false, bool allowCreateDatabse = false, IDatabaseFilter iDatabaseFilter = null);
    }

    /// <summary>
    /// Decides which databases the database dialog offers.
    /// </summary>
    public interface IDatabaseFilter
    {
        bool IsAllowed(ServerConnection sc, string databaseName);
    }

    /// <summary>
    /// Hands are never imported from the program's own current database.
    /// </summary>
    public class DatabaseFilterImport : IDatabaseFilter
    {
        public bool IsAllowed(ServerConnection sc, string databaseName) =>
            !(sc.Equals(ConfigDbServer.I.ServerConnection) && databaseName == ConfigDbServer.I.DatabaseName);
    }
}

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's data in one game type.
    /// </summary>
    public struct PlayerGameTypeId
    {
        public NicknameRoom Player;
        public int GameTypeId;
    }
}
