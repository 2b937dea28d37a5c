/*
 * Defines the contract for services that pull hand history text from another tracker's PostgreSQL
 * database, plus an abstract base that implements it. Subclasses supply the table that identifies
 * their database, the highest hand id and the SQL text. The base runs these queries over
 * connections from ServerConnection for DatabaseName and tracks the last imported id between
 * GetNewHands calls.
 */
using Npgsql;
using System.Collections.Generic;
using System.Linq;
using System;
using ZenreVex.Import;
using static ZenreVex.Common.LogSessions;
using Common;

namespace ZenreVex.Database
{
    public interface ISideTrackerService : IDBService
    {
        string UniqueTable { get; }

        IEnumerable<string> GetNewHands();
        IEnumerable<string> GetAllHands();
        IEnumerable<string> GetAllHands(DateTime minDatePlayed);

        int GetLastHandIdInDatabase();
    }

    public abstract partial class SideTrackerServiceBase : ISideTrackerService
    {
        public string DatabaseName { get; set; }
        public ServerConnection ServerConnection { get; set; }

        /// <summary>
        /// High-water mark for GetNewHands. A value of 0 means nothing has been imported yet, so
        /// the first call only records the database maximum.
        /// </summary>
        public int LastImportedHandId = 0;

        public abstract string UniqueTable { get; }
        public abstract int GetLastHandIdInDatabase();
        /// <summary>
        /// This is an iterator, so the query runs and LastImportedHandId updates only when the
        /// caller enumerates to the end.
        /// </summary>
        public virtual IEnumerable<string> GetNewHands()
        {
            var lastHandIdInDatabase = GetLastHandIdInDatabase();

            // A stored id more than 50 above the database maximum logs a warning and skips
            // reading. LastImportedHandId is still reset to the lower maximum below.
            if (LastImportedHandId - lastHandIdInDatabase > 50)
                AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Gurock.SmartInspect.Level.Warning);
            else if (LastImportedHandId > 0)
                foreach (var newHand in GetNewHandsQuery(LastImportedHandId, lastHandIdInDatabase).ExecuteQuery(dr =>
                {
                    string hand = dr[0].ToString();

                    // Text beginning with "File" or "ile" is passed to FromFirstToEnd with the
                    // two-character sequence backslash-n. Any other text is returned unchanged.
                    if (hand.StartsWith("File"))
                        return hand.FromFirstToEnd("\\n");
                    else if (hand.StartsWith("ile"))
                        return hand.FromFirstToEnd("\\n");
                    else
                        return hand;
                }, GetConnection(), QueryParameters))
                    yield return newHand;

            //Remeber the Last hand imported
            LastImportedHandId = lastHandIdInDatabase;
        }
        protected abstract string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase);
        /// <summary>
        /// Unlike the dated overload, this passes no QueryParameters and returns each history
        /// exactly as read.
        /// </summary>
        public IEnumerable<string> GetAllHands() => GetAllHandsQuery().ExecuteQuery(dr => dr[0].ToString(), GetConnection());
        protected abstract string GetAllHandsQuery();

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed) => GetAllHandsQuery(minDatePlayed).ExecuteQuery(dr => UnnecessaryStrokesHelper.RemoveFirstIfUnnecessary(dr[0].ToString()), GetConnection(), QueryParameters);
        protected abstract string GetAllHandsQuery(DateTime minDatePlayed);

        public bool VerifyDatabaseType(NpgsqlConnection conn) => PgDatabaseHelper.TableExists(UniqueTable, conn);

        /// <summary>
        /// Calls ServerConnection.Open afresh each time, and every query above calls this
        /// separately.
        /// </summary>
        public NpgsqlConnection GetConnection() => ServerConnection.Open(DatabaseName);
    }
}
