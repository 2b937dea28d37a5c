/*
 * Holds a protobuf-serialized report filter made of a hand-data filter, a tournament-info filter
 * and a rebuys range, each of which starts out passing everything. HitsAllHands and
 * HitsAllTournaments let callers skip filtering when the relevant parts are at their defaults.
 * HitsTournament tests one tournament summary against the rebuys range and the tournament filter.
 */
using System;
using System.Windows;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)] 
        public ReportHandDataFilter ReportHandDataFilter;

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter;

        [ProtoMember(3)] 
        public Range RebuysRange;

        public ReportFilter()
        {
            ReportHandDataFilter = new ReportHandDataFilter();
            TournamentInfoFilter = new TournamentInfoFilter();
            RebuysRange = Range.ZeroToInf;
        }

        public bool IsRebuysRangeDefault => RebuysRange.Overlaps(Range.ZeroToInf, 0);

        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }

        /// <summary>
        /// Compares all three parts by value; other must be non-null because its fields are read
        /// directly.
        /// </summary>
        public bool Equals(ReportFilter other)
        {
            return ReportHandDataFilter.Equals(other.ReportHandDataFilter) &&
                   TournamentInfoFilter.Equals(other.TournamentInfoFilter) &&
                   RebuysRange.Equals(other.RebuysRange);
        }

        public bool HitsAllTournaments()
        {
            // Unlike HitsAllHands, this ignores ReportHandDataFilter, so hand-level conditions do
            // not stop a tournament from counting.
            return IsRebuysRangeDefault && TournamentInfoFilter.HitsAllHands();
        }
        
        /// <summary>
        /// A hit needs the summary's rebuys in range and the tournament to pass the tournament
        /// filter; a null tournamentInfo throws ArgumentNullException.
        /// </summary>
        public bool HitsTournament(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            if (tournamentInfo == null)
            {
                throw new ArgumentNullException(nameof(tournamentInfo));
            }
            // The tournament-info check runs only after the rebuys count passes.
            return RebuysRange.Contains(summary.RebuysCount, 0) && TournamentInfoFilter.Hits(tournamentInfo);
        }
    }
}
