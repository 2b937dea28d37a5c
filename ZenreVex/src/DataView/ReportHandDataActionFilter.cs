/*
 * Holds a set of criteria and tests whether a hand's report data matches them all. Five list
 * criteria and three nullable ones each narrow the match, and empty or null means "any".
 * HitsAllHands reports whether the filter narrows nothing, and Equals compares filters with list
 * order ignored. Protobuf-net serializes the fields by their ProtoMember tags.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportHandDataActionFilter : System.IEquatable<ReportHandDataActionFilter>
    {
        #region Members
        /// <summary>
        /// Tag numbers are the keys in serialized data, so changing them makes earlier data read
        /// into other fields.
        /// </summary>
        [ProtoMember(1)]
        public List<PreflopActionRows> PreflopActionRows;

        [ProtoMember(2)]
        public List<PostflopActionRows> FlopActionRows;
        
        [ProtoMember(3)]
        public List<PostflopActionRows> TurnActionRows;

        [ProtoMember(4)]
        public List<PostflopActionRows> RiverActionRows;

        [ProtoMember(5)]
        public List<PreflopActionFacing> PreflopActionFacing;

        [ProtoMember(6)]
        public Streets? AllInStreet;

        [ProtoMember(9)]
        public Streets? LastStreet;

        [ProtoMember(10)]
        public PlayersCountOnFlop? PlayersCountOnFlop; 
        #endregion

        /// <summary>
        /// The lists start empty because Hits, HitsAllHands and Equals call Count and other members
        /// on them without null checks.
        /// </summary>
        public ReportHandDataActionFilter()
        {
            PreflopActionRows = new List<PreflopActionRows>();
            FlopActionRows = new List<PostflopActionRows>();
            TurnActionRows = new List<PostflopActionRows>();
            RiverActionRows = new List<PostflopActionRows>();
            PreflopActionFacing = new List<PreflopActionFacing>();
        }

        #region Methods

        /// <summary>
        /// Criteria are ANDed together. Within a list the values are ORed: e.g. FlopActionRows
        /// holding two rows passes a hand whose FlopActionRow is either one. An empty list or null
        /// value skips its check.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            if (PreflopActionFacing.Count > 0
                && !PreflopActionFacing.Any(x => x == data.PreflopActionFacing))
                return false;

            if (PreflopActionRows.Count > 0
                && !PreflopActionRows.Any(x => x == data.PreflopActionRow))
                return false;

            if (FlopActionRows.Count > 0
                && !FlopActionRows.Any(x => x == data.FlopActionRow))
                return false;

            if (TurnActionRows.Count > 0
                && !TurnActionRows.Any(x => x == data.TurnActionRow))
                return false;

            if (RiverActionRows.Count > 0
                && !RiverActionRows.Any(x => x == data.RiverActionRow))
                return false;

            if (AllInStreet != null
                && (AllInStreet != data.AllInStreet))
                return false;

            if (LastStreet != null
                && (LastStreet != data.LastStreet))
                return false;

            // Written as the final expression; a null PlayersCountOnFlop accepts any count.
            return PlayersCountOnFlop == null || data.PlayersCountOnFlop == PlayersCountOnFlop.Value;
        }

        /// <summary>
        /// True exactly when every list is empty and every nullable criterion is null, the case
        /// where Hits returns true for any data.
        /// </summary>
        public bool HitsAllHands()
        {
            if (PreflopActionRows.Count == 0
                    && FlopActionRows.Count == 0
                    && TurnActionRows.Count == 0
                    && RiverActionRows.Count == 0
                    && PreflopActionFacing.Count == 0
                    && AllInStreet == null
                    && LastStreet == null
                    && PlayersCountOnFlop == null)
                return true;

            return false;
        }

        /// <summary>
        /// Lists are compared as collections regardless of order, and the nullable criteria by
        /// value.
        /// </summary>
        public bool Equals(ReportHandDataActionFilter other)
        {
            if (PreflopActionRows.ContainstSameElementsRegardlessOrder(other.PreflopActionRows)
                && FlopActionRows.ContainstSameElementsRegardlessOrder(other.FlopActionRows)
                && TurnActionRows.ContainstSameElementsRegardlessOrder(other.TurnActionRows)
                && RiverActionRows.ContainstSameElementsRegardlessOrder(other.RiverActionRows)
                && PreflopActionFacing.ContainstSameElementsRegardlessOrder(other.PreflopActionFacing)
                && Equals(AllInStreet, other.AllInStreet)
                && Equals(LastStreet, other.LastStreet)
                && Equals(PlayersCountOnFlop, other.PlayersCountOnFlop))
                return true;

            return false;
        }
        #endregion
    }
}
