using System;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    public abstract partial class SideTrackerServiceBase
    {
        protected SideTrackerServiceBase(string databaseName, ServerConnection serverConnection)
        {
            DatabaseName = databaseName;
            ServerConnection = serverConnection;
        }

        /// <summary>The values of the query last made by GetNewHandsQuery or GetAllHandsQuery(DateTime), passed with it.</summary>
        protected NpgsqlParameter[] QueryParameters = new NpgsqlParameter[0];
    }

    /// <summary>
    /// A database of one of the trackers that keep one table of hand histories with an id and a date per hand.
    /// </summary>
    public abstract class SingleTableSideTrackerService : SideTrackerServiceBase
    {
        protected SingleTableSideTrackerService(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable => HandsTable;
        protected abstract string HandsTable { get; }
        protected abstract string IdColumn { get; }
        protected abstract string HhColumn { get; }
        protected abstract string DateColumn { get; }

        public override int GetLastHandIdInDatabase() => $"select max({IdColumn}) from {HandsTable}".ExecuteInt(GetConnection());

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            QueryParameters = new[] { new NpgsqlParameter("last", lastImportedHandId), new NpgsqlParameter("max", lastHandIdInDatabase) };
            return $"select {HhColumn} from {HandsTable} where {IdColumn} > @last and {IdColumn} <= @max order by {IdColumn}";
        }

        protected override string GetAllHandsQuery() => $"select {HhColumn} from {HandsTable} order by {IdColumn}";

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            QueryParameters = new[] { new NpgsqlParameter("min", minDatePlayed) };
            return $"select {HhColumn} from {HandsTable} where {DateColumn} >= @min order by {IdColumn}";
        }
    }

    /// <summary>
    /// Hold'em Manager 2: hand histories in the handhistories table.
    /// </summary>
    public class HM2Service : SingleTableSideTrackerService
    {
        public HM2Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection) { }
        protected override string HandsTable => "handhistories";
        protected override string IdColumn => "pokerhand_id";
        protected override string HhColumn => "handhistory";
        protected override string DateColumn => "handtimestamp";
    }

    /// <summary>
    /// Hold'em Manager 1: the same columns as Hold'em Manager 2, in the pokerhands table.
    /// </summary>
    public class HM1Service : HM2Service
    {
        public HM1Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection) { }
        protected override string HandsTable => "pokerhands";
    }

    /// <summary>
    /// This program's current database format.
    /// </summary>
    public class H2N3Service : SingleTableSideTrackerService
    {
        public H2N3Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection) { }
        public override string UniqueTable => "player_pdi";
        protected override string HandsTable => "handhistory";
        protected override string IdColumn => "hh_id";
        protected override string HhColumn => "hh";
        protected override string DateColumn => "date_played";
    }

    /// <summary>
    /// This program's older format: the same handhistory table, without the player_pdi statistics of the current one.
    /// </summary>
    public class H2N2Service : H2N3Service, ISideTrackerService
    {
        public H2N2Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection) { }
        public override string UniqueTable => "handhistory";

        public new bool VerifyDatabaseType(NpgsqlConnection conn) => base.VerifyDatabaseType(conn) && !PgDatabaseHelper.TableExists("player_pdi", conn);
    }
}
