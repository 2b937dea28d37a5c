/*
 * Splits hand records and tournament results into sessions and totals them in a summary. Cash
 * hands are walked in the given order, and a new CashSession starts whenever the gap from the
 * previous hand reaches MaxInactiveIntervalInSession. Each finished session's length and winnings
 * are added to the summary. A tournament joins the current TournamentSession when their dates
 * intersect or when it starts less than that gap after the session ends. Grouping relies on date
 * order, because each item is compared only with the previous hand or the current session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Currency = ZenreVex.Poker.Currencies;

namespace ZenreVex.DataView
{
    public class SessionsHelper
    {
        /// <summary>
        /// If more or equal that maxInactiveIntervalInSessionms will pass between two hands,
        /// we consider it as a new session.
        /// </summary>
        public static TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes( 30 );

        public static List<CashSession> GetSessions( IEnumerable<ReportHandData> reportHandDatas, out SessionsSummary summary )
        {
            if ( reportHandDatas == null ) throw new ArgumentNullException( nameof( reportHandDatas ) );

            // Empty input gives an empty list and a null summary, so callers must check the
            // summary before using it.
            if ( !reportHandDatas.Any() )
            {
                summary = null;
                return new List<CashSession>();
            }
                
            var sessions       = new List<CashSession>();
            var prevHandData = reportHandDatas.First();
            var session        = new CashSession( prevHandData );
            sessions.Add( session );

            // The summary's winnings start empty, typed as cash or tourney by the first hand, and
            // add up whole sessions as they close.
            summary =new SessionsSummary()
            {
                DateStarts = session.DateStarts,
                WinningsData = new WinningsData( prevHandData.IsTourney ),
            };

            foreach ( var reportHandData in reportHandDatas.Skip( 1 ) )
            {

                // The gap is measured from the previous hand, not from the session start: hands at
                // 10:00, 10:25 and 10:50 form one session, and a hand at 11:20, exactly 30 minutes
                // later, opens a new one.
                if ( reportHandData.Date - prevHandData.Date < MaxInactiveIntervalInSession )
                {
                    // DateEnds is overwritten with the newer date rather than widened with Max, so
                    // later input must not be earlier.
                    session.DateEnds = reportHandData.Date;
                    session.WinningsData.Add( reportHandData );
                    session.HandDatas.Add( reportHandData );
                }
                else
                {
                    // The closing session is folded into the summary before it is replaced; the
                    // loop never closes the last session.
                    summary.TotalLength += session.Length;
                    
                    summary.WinningsData.Add( session.WinningsData );


                    session = new CashSession( reportHandData );
                    sessions.Add( session );
                }

                prevHandData = reportHandData;
            }
            
            // Closes the final session, which the else branch above never reaches.
            summary.TotalLength += session.Length;
            summary.WinningsData.Add( session.WinningsData );

            return sessions;
        }

        public static List<TournamentSession> GetTournamentSessions(List<Tuple<PlayerTournamentSummary, TournamentInfo>> datas, out TournamentSessionsSummary totalSummary )
        {
            if ( datas == null )
                throw new ArgumentNullException( nameof( datas ) );

            if ( datas.Count == 0 )
            {
                totalSummary = null;
                return new List<TournamentSession>();
            }

            var tourSessions   = new List<TournamentSession>();
            totalSummary = new TournamentSessionsSummary { WinData = new TournamentsWinData() };
            // The first tournament seeds the session, so the loop starts from the second one; every
            // tournament still counts toward the total summary.
            var session      = new TournamentSession( datas.First().Item1, datas.First().Item2, Currency.Dollar );
            tourSessions.Add( session );
            totalSummary.Add( datas.First().Item1, datas.First().Item2, Currency.Dollar );

            foreach ( var data in datas.Skip( 1 ) )
            {
                var psum = data.Item1;
                var tourinf = data.Item2;
                // With a session ending at 20:00, a tournament starting at 20:20 joins it and one
                // at 20:45 opens a new session. A start before the session end gives a negative
                // difference, which also passes.
                if ( new DateRange( session.DateStarts, session.DateEnds ).Intersects( psum.DateStart, psum.DateEnd ) ||
                     psum.DateStart - session.DateEnds < MaxInactiveIntervalInSession )
                    session.Add( psum, tourinf );
                else
                    tourSessions.Add( session = new TournamentSession( psum, tourinf, Currency.Dollar ) );

                // Every tournament counts in the total, in dollars, whether it joined a session or
                // opened one.
                totalSummary.Add( psum, tourinf, Currency.Dollar );
            }
            
            return tourSessions;
        }

    }

    /// <summary>
    /// Totals for cash sessions. DateStarts is the first hand's date, and TotalLength sums the
    /// session lengths, so the gaps between sessions are not counted.
    /// </summary>
    public class SessionsSummary
    {
        public DateTime DateStarts { get; set; }
        public WinningsData WinningsData { get; set; }
        public TimeSpan TotalLength { get; set; }
    }
}
