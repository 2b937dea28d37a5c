/*
 * Groups a player's tournament summaries into one session that covers their combined time span,
 * and tests whether a hand falls inside or close to that span. The constructor seeds the start and
 * end from the first summary and then calls Add. Add widens the range, appends a report row, adds
 * the summary to the shared win data and sums rebuys. TournamentSessionsSummary adds durations and
 * win data across summaries, but its WinData must be assigned before Add is called, because the
 * class never creates it.
 */
using System;
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.DataView
{
    public class TournamentSession
    {
	
		DateTime dateStarts;
		DateTime dateEnds;
		List<LastTournamentsReportRow> tournaments;
		TournamentsWinData winData;
		Currencies currency;
		int rebuysCount;

		public TournamentSession(PlayerTournamentSummary summary, TournamentInfo info, Currencies currency)
		{
			// Currency is set before Add runs because Add passes it to each new row and to
			// WinData.
			Currency = currency;
			Tournaments = new List<LastTournamentsReportRow>();
			WinData = new TournamentsWinData();
			// Seeding from the first summary keeps the Min and Max in Add from ever taking a
			// default DateTime as a bound.
			DateStarts = summary.DateStart;
			DateEnds = summary.DateEnd;
			Add(summary, info);
		}

		public DateTime DateStarts { get => dateStarts; set => dateStarts = value; }
		public DateTime DateEnds { get => dateEnds; set => dateEnds = value; }
		public TimeSpan Length { get { return DateEnds - DateStarts; } }
		public List<LastTournamentsReportRow> Tournaments { get => tournaments; set => tournaments = value; }
		public TournamentsWinData WinData { get => winData; set => winData = value; }
		public Currencies Currency { get => currency; set => currency = value; }
		public int RebuysCount { get => rebuysCount; set => rebuysCount = value; }


		public void Add(PlayerTournamentSummary summary, TournamentInfo info)
		{
			// Widens and never shrinks the range, e.g. a session of 10:00–11:00 plus a summary of
			// 10:30–12:15 becomes 10:00–12:15.
			DateEnds = DateTimeHelper.Max(summary.DateEnd, DateEnds);
			DateStarts = DateTimeHelper.Min(summary.DateStart, DateStarts);
			Tournaments.Add(new LastTournamentsReportRow(summary, info, Currency));
			WinData.Add(summary, info, Currency);
			RebuysCount += summary.RebuysCount;			
		}

		/// <summary>
		/// A hand counts if it lies within the range or within MaxInactiveIntervalInSession of
		/// either end. The comparison is strict, so a gap exactly equal to the interval returns
		/// false.
		/// </summary>
		public bool OverlapsHand(Hand hand)
		{
			if (new DateRange(DateStarts, DateEnds).Contains(hand.DatePlayed))
				return true;
			if (hand.DatePlayed > DateEnds)
				if (hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession)
					return true;
			if (hand.DatePlayed < DateStarts)
				return DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession;

			return false;
		}
    }

	public class TournamentSessionsSummary
	{
		TimeSpan duration;
		TournamentsWinData winData;

		public TimeSpan Duration { get => duration; set => duration = value; }
		public TournamentsWinData WinData { get => winData; set => winData = value; }

		/// <summary>
		/// Returns this so calls can be chained or used as the step of an aggregate fold.
		/// </summary>
		public TournamentSessionsSummary Add(PlayerTournamentSummary summary, TournamentInfo info, Currencies currency)
		{
			Duration += summary.Duration;
			WinData.Add(summary, info, currency);
			return this;
		}
	}
}
