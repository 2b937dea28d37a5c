/*
 * Represents one cash-game session as a time span plus the hand records and running winnings that
 * fall inside it. A session is seeded from a single ReportHandData. It then grows either through
 * Add, which converts a Hand for a given player and widens the start and end dates, or directly
 * from SessionsHelper.GetSessions. OverlapsHand decides by date whether a hand belongs here. Add
 * and HandDatasCloned share one lock, so a snapshot is never taken while a hand is being appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class CashSession
    {
        /// <summary>
        /// Shared by all sessions; it is fetched once in the static constructor and passed to
        /// ReportHandData.FromHand in Add.
        /// </summary>
        static PlayersBaseStatsRepository playerBaseStatRepo;
        
        DateTime dateStarts;
        public DateTime DateStarts { get { return dateStarts; } set { dateStarts = value; } }
        DateTime dateEnds;
        public DateTime DateEnds { get { return dateEnds; } set { dateEnds = value; } }
        
        /// <summary>
        /// All hand datas of the session
        /// </summary>
        public List<ReportHandData> HandDatas;

        /// <summary>
        /// Zero for a session holding one hand, because the constructor sets both dates to that
        /// hand's date.
        /// </summary>
        public TimeSpan Length => DateEnds - DateStarts;

        WinningsData winningsData;
        public WinningsData WinningsData { [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ] get { return winningsData ; } [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ] set { winningsData = value; } }

        /// <summary>
        /// HandDatas is a public field, so only code going through Add and HandDatasCloned is
        /// serialized by this lock.
        /// </summary>
        object lockData = new object();

        public CashSession( ReportHandData reportHandData )
        {
            DateStarts = reportHandData.Date;
            DateEnds = reportHandData.Date;
            HandDatas = new List<ReportHandData> { reportHandData };
            WinningsData = new WinningsData( reportHandData );
        }


        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        static CashSession()
        {
            playerBaseStatRepo = Workflow.Get<PlayersBaseStatsRepository>();
        }


        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public bool OverlapsHand( Hand hand )
        {
            if ( ( new DateRange( DateStarts, DateEnds ) ).Contains( hand.DatePlayed ) )
                return true;

            // A hand before the start still belongs if its gap to the start is strictly less than
            // MaxInactiveIntervalInSession.
            if ( hand.DatePlayed < DateStarts && DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession )
                return true;

            // Example with the 30 minute default: for a session from 10:00 to 11:00, a hand at
            // 11:20 is 20 minutes past the end and joins, while one at 11:30 is not strictly less
            // and is refused.
            if ( hand.DatePlayed > DateEnds && hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession )
                return true;

            return false;
        }

        /// <summary>
        /// Adds hand to session stat.
        /// </summary>
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public void Add( Hand hand, NicknameRoom player )
        {
            lock ( lockData )
            {
                DateStarts = DateTimeHelper.Min( hand.DatePlayed, DateStarts );
                DateEnds   = DateTimeHelper.Max( hand.DatePlayed, DateEnds );

                // Builds the record from the seat of the player with the given nickname, using the
                // shared repository and the hand's database id.
                ReportHandData handData = ReportHandData.FromHand( hand, hand.GetPlayer( player.Nickname ), hand.IdInDatabase, playerBaseStatRepo );
                HandDatas.Add( handData );
                WinningsData.Add( handData );
            }
        }

        /// <summary>
        /// Returns cloned hand datas, thread-safe
        /// </summary>
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public List<ReportHandData> HandDatasCloned()
        {
            lock ( lockData )
            {
                // ToList copies the list inside the lock, so the caller can enumerate the copy
                // while Add keeps appending.
                return HandDatas.ToList();
            }
        }
    }
}
