/*
 * Reads new hand histories from a PostgreSQL tracker database that keeps cash and tournament hands
 * in separate history tables. GetNewHands keeps its own high-water mark for each table instead of
 * the base LastImportedHandId. On each run it reads the current highest id_hand in a table and
 * yields the histories above the remembered id. The full-import queries join each history table to
 * its summary table so they can filter by play date.
 */
using static ZenreVex.Common.LogSessions;
using Npgsql;
using System.Collections.Generic;
using System;
using Common;

namespace ZenreVex.Database
{
    public class PT4Service : SideTrackerServiceBase
    {
        /// <summary>
        /// Highest cash id_hand recorded by the previous GetNewHands run. It is 0 until then, so
        /// the first run only records the current maximum and yields nothing.
        /// </summary>
        private int _lastHandIdByCash;
        private int _lastHandIdByTournament;

        public PT4Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        /// <summary>
        /// Table name that VerifyDatabaseType looks for to recognise this kind of database.
        /// </summary>
        public override string UniqueTable => "cash_cache";

        /// <summary>
        /// Not supported here, because the overridden GetNewHands reads the cash and tournament
        /// maxima separately and never calls this.
        /// </summary>
        public override int GetLastHandIdInDatabase() => throw new NotSupportedException();

        /// <summary>
        /// This is a lazy iterator, so each mark updates only when the caller enumerates past its
        /// block. Stopping early leaves the later marks unchanged.
        /// </summary>
        public override IEnumerable<string> GetNewHands()
        {
            var lastHandIdInByCashDatabase = GetLastCashHandIdInDatabase();

            // Example: a stored 200 against a database maximum of 120 gives 80 > 50, so a warning
            // is logged and nothing is read, and the mark then drops to 120. A stored 100 against
            // a maximum of 130 yields ids 101 to 130.
            if (_lastHandIdByCash - lastHandIdInByCashDatabase > 50)
                AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Gurock.SmartInspect.Level.Warning);
            else if (_lastHandIdByCash > 0)
                foreach (var hand in $"select history from cash_hand_histories where id_hand > {_lastHandIdByCash} and id_hand <= {lastHandIdInByCashDatabase}".ExecuteQuery(dr => dr[0].ToString(), GetConnection()))
                    yield return hand;

            //Remeber the Last hand imported
            _lastHandIdByCash = lastHandIdInByCashDatabase;


            //Do the same thing for tournament
            var lastHandIdInTournamentDatabase = GetLastTournamentHandIdInDatabase();

            if (_lastHandIdByTournament - lastHandIdInTournamentDatabase > 50)
                AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Gurock.SmartInspect.Level.Warning);
            else if (_lastHandIdByTournament > 0)
                foreach (var hand in $"select history from tourney_hand_histories where id_hand > {_lastHandIdByTournament} and id_hand <= {lastHandIdInTournamentDatabase}".ExecuteQuery(dr => dr[0].ToString(), GetConnection()))
                    yield return hand;

            //Remeber the Last hand imported
            _lastHandIdByTournament = lastHandIdInTournamentDatabase;
        }

        /// <summary>
        /// The overridden GetNewHands above does not use this either.
        /// </summary>
        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase) => throw new NotSupportedException();

        /// <summary>
        /// Highest id_hand currently in the cash history table, found by sorting descending and
        /// taking one row.
        /// </summary>
        private int GetLastCashHandIdInDatabase() => "select id_hand from cash_hand_histories order by id_hand desc limit 1".ExecuteInt(GetConnection());
        private int GetLastTournamentHandIdInDatabase() => "select id_hand from tourney_hand_histories order by id_hand desc limit 1".ExecuteInt(GetConnection());

        /// <summary>
        /// Two statements in one command text, cash histories first and tournament histories
        /// second.
        /// </summary>
        protected override string GetAllHandsQuery() => @"select history from cash_hand_histories; select history from tourney_hand_histories";

        /// <summary>
        /// Joins each history table to its summary on id_hand to filter by date_played. The date is
        /// formatted with the invariant culture so the timestamp literal does not change with the
        /// machine's locale.
        /// </summary>
        protected override string GetAllHandsQuery(DateTime minDatePlayed) => $@"
SELECT 
  cash_hand_histories.history
FROM 
  public.cash_hand_histories, 
  public.cash_hand_summary
WHERE 
  cash_hand_histories.id_hand = cash_hand_summary.id_hand AND
  cash_hand_summary.date_played >= timestamp '{minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, System.Globalization.CultureInfo.InvariantCulture)}';

SELECT 
  tourney_hand_histories.history
FROM 
  public.tourney_hand_histories, 
  public.tourney_hand_summary
WHERE 
  tourney_hand_histories.id_hand = tourney_hand_summary.id_hand AND
  tourney_hand_summary.date_played >= timestamp '{minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, System.Globalization.CultureInfo.InvariantCulture)}';";

    }
}
