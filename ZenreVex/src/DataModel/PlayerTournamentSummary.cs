using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The member numbers are the protobuf field tags, so renumbering a member would make
    /// previously serialized data load into the wrong property.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public int TournamentId { get; set; }

        [ProtoMember(2)]
        public int Place { get; set; }

        [ProtoMember(3)]
        public float Prize { get; set; }

        [ProtoMember(5)]
        public short RebuysCount { get; set; }

        [ProtoMember(6)]
        public DateTime DateStart { get; set; }

        [ProtoMember(7)]
        public DateTime DateEnd { get; set; }

        [ProtoMember(8)]
        public short HandsCount { get; set; }

        public TimeSpan Duration => DateEnd - DateStart;

        /// <summary>
        /// Subtracts the buy-in and RebuysCount times RebuyAmount from Prize; for example, a prize
        /// of 50 with a buy-in of 10 and 2 rebuys at 5 gives 30. A missing buy-in or a null rebuy
        /// product gives null.
        /// </summary>
        public double? NetWon(TournamentInfo info)
        {
            if (info.BuyIn == null)
                return null;

            double netWon = Prize - info.BuyIn.Value;
            double? rebuys = RebuysCount * info.RebuyAmount;
            if (rebuys == null)
                return null;

            return netWon - rebuys;
        }

        public double? NetWonInDollar(TournamentInfo info)
        {
            if (info.Currency == Currencies.Dollar)
                return NetWon(info);

            if (info.BuyIn == null)
                return null;

            double? netWon = NetWon(info);
            if (netWon == null)
                return null;
            return netWon.Value.ToDollar(info.Currency);
        }

        /// <summary>
        /// Merges another part of the same tournament: a different id throws, the date range widens
        /// to cover both, and rebuys, prize, place and hands are summed.
        /// </summary>
        public void Add(PlayerTournamentSummary summary)
        {
            if (TournamentId != summary.TournamentId)
                throw new InvalidOperationException($"Trying to union two {nameof(PlayerTournamentSummary)} with different {nameof(TournamentId)} : {TournamentId}, {summary.TournamentId}");
            RebuysCount += summary.RebuysCount;
            DateEnd = DateTimeHelper.Max(DateEnd, summary.DateEnd);
            DateStart = DateTimeHelper.Min(DateStart, summary.DateStart);
            Prize += summary.Prize;
            Place += summary.Place;
            HandsCount += summary.HandsCount;
        }

        public double? TotalMoneyInvested(TournamentInfo info)
        {
            if (info.BuyIn == null)
                return null;
            double? buyIn = info.BuyIn;
            double rebuys = RebuysCount;
            double? rebuysMoney = info.RebuyAmount * rebuys;

            if (buyIn == null || rebuysMoney == null)
                return null;

            // For example, a buy-in of 10 and 3 rebuys at 5 give 25.
            return buyIn + rebuysMoney;
        }

        public double? TotalMoneyInvestedInDollar(TournamentInfo info)
        {
            if (info.BuyIn == null)
                return null;

            double? totalMoney = TotalMoneyInvested(info);
            if (totalMoney == null)
                return null;
            return totalMoney.Value.ToDollar(info.Currency);
        }
    }    
}
