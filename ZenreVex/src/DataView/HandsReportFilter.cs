/*
 * Decides which recorded poker hands a report includes. ReportGameType condenses a hand's game
 * settings into a label such as "NL50, 6max". ReportHandDataFilter holds the user's criteria,
 * which are saved through protobuf. Hits tests one ReportHandData against every criterion,
 * including the nested ReportHandDataActionFilter, and returns false at the first failure.
 * HitsAllHands compares the criteria with a freshly constructed filter so callers can tell when
 * filtering can be skipped, and Equals compares two filters field by field, using AreRangesEqual
 * for the preflop grid.
 */
using KellermanSoftware.CompareNetObjects;
using Common;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Value summary of a hand's game settings, used for labels; FromReportHandData never fills
    /// PlayersInHand, so it stays 0 unless a caller sets it.
    /// </summary>
    public struct ReportGameType
    {
        /// <summary>
        /// FromReportHandData sets IsNoLimit when the hand is neither limit nor pot limit, sets
        /// IsCash as the opposite of IsTourney, and leaves IsHoldem false.
        /// </summary>
        public bool
            IsHoldem,
            IsNoLimit,
            IsPotLimit,
            IsLimit,
            IsCash,
            IsTourney,
            IsZoom,
			IsCap;

        public int
            PlayersInHand,
            TableSize,
            BBAmount;

        /// <summary>
        /// A heads-up start reports TableSize 2 whatever the table's seat count:
        /// InitialPlayersCount 2 at a 6-seat table gives TableSize 2, so ToString prints "2max".
        /// </summary>
        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            var isTourney = data.IsTourney;

            return new ReportGameType
            {
                IsZoom = data.IsZoom,
                TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize,
                BBAmount = data.BBAmount,
                IsNoLimit = !data.IsLimit && !data.IsPotLimit,
                IsLimit = data.IsLimit,
                IsPotLimit = data.IsPotLimit,
                IsCash = !isTourney,
                IsTourney = isTourney,
				IsCap = data.IsCap
            };
        }
        /// <summary>
        /// The structure prefix falls through NL, then LIM, and uses PL when neither flag is set,
        /// which includes a default-constructed struct.
        /// </summary>
        public override string ToString()
        {
            // PlayersInHand is 0 unless set by the caller, so the suffix is "<TableSize>max", e.g.
            // "NL50, 6max" for BBAmount 50 and TableSize 6.
            var ret = 
                $"{(IsNoLimit ? "NL" : IsLimit ? "LIM" : "PL")}{BBAmount}, {(PlayersInHand == 2 ? "HU" : TableSize + "max")}";

            // Suffixes are appended in a fixed order, so a capped fast game reads "NL50, 6max,
            // CAP, Fast".
            if (IsCap)
                ret += ", CAP";
            if (IsZoom)
                ret += ", Fast";

                return ret;
        }
    }


    /// <summary>
    /// Protobuf member numbers identify saved filters; renumbering or reusing one breaks reading
    /// stored filters.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// Null accepts hands from any room.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Rooms? Room;
        [ProtoBuf.ProtoMember(2)]
        public Range FishCount;
        [ProtoBuf.ProtoMember(3)]
        public Range BbAmount;
        [ProtoBuf.ProtoMember(4)]
        public bool IsZoom; 
        [ProtoBuf.ProtoMember(5)]
        public bool IsCap;
        [ProtoBuf.ProtoMember(6)]
        public bool IsLimit;
        [ProtoBuf.ProtoMember(7)]
        public bool IsPotLimit;
        [ProtoBuf.ProtoMember(8)]
        public Range PlayersInHand;
        [ProtoBuf.ProtoMember(9)]
        public Range TableSize;
        [ProtoBuf.ProtoMember(10)]
        public Range InitialStacksize;
        /// <summary>
        /// Null accepts hands with or without a showdown; true or false requires that outcome.
        /// </summary>
        [ProtoBuf.ProtoMember(11)]
        public bool? WentToShowdown;
        /// <summary>
        /// Seat distance passed to GetPositionShifted; null disables the fish-distance test, and
        /// any value makes HitsAllHands return false.
        /// </summary>
        [ProtoBuf.ProtoMember(12)]
        public int? DistanceToFish;
        [ProtoBuf.ProtoMember(13)]
        public Range MaxFishVpip;
        [ProtoBuf.ProtoMember(14)]
        public bool IsNoLimit;
        [ProtoBuf.ProtoMember(15)]
        public bool IsHoldem;
        [ProtoBuf.ProtoMember(16)]
        public bool IsOmaha;
        [ProtoBuf.ProtoMember(17)]
        public Range CurrentSessionLengthMinutes;
        /// <summary>
        /// Indexed by the hand's HoleCardsCellNmb; null skips the starting-hand check in Hits.
        /// </summary>
        [ProtoBuf.ProtoMember(18)]
        public bool[] PreflopRange;
        [ProtoBuf.ProtoMember(19)]
		public bool WonHand;
        [ProtoBuf.ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;
        [ProtoBuf.ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter;
        /// <summary>
        /// Positions.None disables the test; otherwise the hand's position must intersect these
        /// flags.
        /// </summary>
        [ProtoBuf.ProtoMember(22)]
        public Positions PlayerPositions;
        /// <summary>
        /// Positions.None disables the test; otherwise a hand with no first raiser is rejected
        /// before PositionOfFirstRaiser.Value is read.
        /// </summary>
        [ProtoBuf.ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;
		[ProtoBuf.ProtoMember(24)]
		public bool IsInPositionFlop;
        [ProtoBuf.ProtoMember(25)]
        public bool IsOutOfPositionFlop;

        /// <summary>
        /// Shared mutable instance; changing its fields changes it for every user.
        /// </summary>
        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        /// <summary>
        /// These defaults are the baseline HitsAllHands compares against: fish count 0–10, players
        /// and seats 2–10, unlimited stakes, stack depth and session length, and fish VPIP 0–100.
        /// </summary>
        public ReportHandDataFilter()
        {
            FishCount = new Range(0, 10);
            BbAmount = Range.ZeroToInf;
            PlayersInHand = new Range(2, 10);
            TableSize = new Range(2, 10);
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroTo100;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
            // ActionFilter must not be null, because Hits, HitsAllHands and Equals call it without
            // a check.
            ActionFilter = new ReportHandDataActionFilter();
        }


        /// <summary>
        /// Stack depth is tested in big blinds: InitialStackSize 5000 with BBAmount 50 is checked
        /// as 100 against InitialStacksize. IsNoLimit rejects limit and pot-limit hands, and
        /// IsHoldem rejects Omaha hands. The fish VPIP test runs only when
        /// MaxFishVpip.Overlaps(Range.ZeroTo100) is false, and it then also rejects hands that have
        /// no fish.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            // Any single failing criterion rejects the hand; a false bool flag or a null nullable
            // means "no restriction".
            if (
                IsZoom && !data.IsZoom ||
                IsCap && !data.IsCap ||
                IsLimit && !data.IsLimit ||
                IsPotLimit && !data.IsPotLimit ||
                IsNoLimit && data.IsLimit ||
                IsNoLimit && data.IsPotLimit ||

                IsHoldem && data.IsOmaha ||
                IsOmaha && !data.IsOmaha ||

                WentToShowdown.HasValue && data.WentToSd != WentToShowdown.Value ||
                !MaxFishVpip.Overlaps(Range.ZeroTo100) &&
                (data.FishCount <= 0 || !MaxFishVpip.Contains(data.MaxFishVpip)) ||

                DistanceToFish.HasValue && !HasFishAtDistance(data.Position, data.FishPositions, data.InitialPlayersCount) ||

                !FishCount.Contains(data.FishCount) ||

                Room.HasValue && data.Room != Room.Value ||

                !BbAmount.Contains(data.BbAmountInDollarsOrChips) ||

                !PlayersInHand.Contains(data.InitialPlayersCount) ||

                !TableSize.Contains(data.TableSize) ||

                !InitialStacksize.Contains((double)data.InitialStackSize / data.BBAmount) ||

                !ActionFilter.Hits(data) ||
                (PlayerPositions != Positions.None && !PlayerPositions.Intersect(data.Position)) ||
                (PositionsOfFirstRaiser != Positions.None && data.PositionOfFirstRaiser == null) ||
                (PositionsOfFirstRaiser != Positions.None && !PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value)) ||

				IsInPositionFlop && !data.IsInPositionFlop ||
                
                IsOutOfPositionFlop && !data.IsOutOfPositionFlop
                )
                return false;

            // A null range accepts every hand; otherwise HoleCardsCellNmb must be a valid index
            // into the array.
            return PreflopRange == null || PreflopRange[data.HoleCardsCellNmb];
        }

        /// <summary>
        /// True when the filter is as wide as a fresh filter, so every hand would pass; callers can
        /// then skip per-hand checks.
        /// </summary>
        public bool HitsAllHands()
        {
            // A new instance is built on each call, so the baseline always follows the
            // constructor's defaults.
            ReportHandDataFilter emptyFilter = new ReportHandDataFilter();

            // Range fields are compared to the defaults with Overlaps. Flags, nullables and
            // positions must equal the defaults exactly, and the preflop grid counts as
            // unrestricted when it is null or all false.
            return
                BbAmount.Overlaps(emptyFilter.BbAmount) &&
                PlayersInHand.Overlaps(emptyFilter.PlayersInHand) &&
                TableSize.Overlaps(emptyFilter.TableSize) &&
                InitialStacksize.Overlaps(emptyFilter.InitialStacksize) &&
                !DistanceToFish.HasValue &&
                (PreflopRange == null || !PreflopRange.Any(x => x)) &&

                ActionFilter.HitsAllHands() &&
                IsInPositionFlop == emptyFilter.IsInPositionFlop &&
                IsOutOfPositionFlop == emptyFilter.IsOutOfPositionFlop &&
                Room == emptyFilter.Room &&
                PositionsOfFirstRaiser == emptyFilter.PositionsOfFirstRaiser &&
                PlayerPositions == emptyFilter.PlayerPositions &&
                FishCount.Overlaps(emptyFilter.FishCount) &&
                MaxFishVpip.Overlaps(emptyFilter.MaxFishVpip) &&
                WentToShowdown == emptyFilter.WentToShowdown &&
                IsCap == emptyFilter.IsCap &&
                IsLimit == emptyFilter.IsLimit &&
                IsZoom == emptyFilter.IsZoom &&
                IsPotLimit == emptyFilter.IsPotLimit &&
                IsNoLimit == emptyFilter.IsNoLimit &&
                IsHoldem == emptyFilter.IsHoldem &&
                IsOmaha == emptyFilter.IsOmaha &&
                CurrentSessionLengthMinutes.Overlaps(emptyFilter.CurrentSessionLengthMinutes);
        }

        /// <summary>
        /// Tests whether a fish sits DistanceToFish seats from the player, counted over
        /// playersCount seats; never true when there are no fish. Only call when DistanceToFish has
        /// a value.
        /// </summary>
        bool HasFishAtDistance(Positions position, Positions fishPositions, int playersCount)
        {
            if (fishPositions == Positions.None)
                return false;

            // Positions is used as a set of flags: any bit shared by the shifted seat and
            // fishPositions counts as a fish at that distance.
            return (fishPositions & position.GetPositionShifted(DistanceToFish.Value, playersCount)) > Positions.None;
        }

        /// <summary>
        /// Throws if other is null; GetHashCode is not overridden alongside this.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
            => Room == other.Room &&
               IsNoLimit == other.IsNoLimit &&
               IsInPositionFlop == other.IsInPositionFlop &&
               IsOutOfPositionFlop == other.IsOutOfPositionFlop &&
               DistanceToFish == other.DistanceToFish &&
               PositionsOfFirstRaiser == other.PositionsOfFirstRaiser &&
               PlayerPositions == other.PlayerPositions &&
               FishCount.Equals(other.FishCount) &&
               BbAmount.Equals(other.BbAmount) &&
               IsZoom == other.IsZoom &&
               IsCap == other.IsCap && 
               IsLimit == other.IsLimit &&
               IsPotLimit == other.IsPotLimit &&
               IsNoLimit == other.IsNoLimit &&
               IsHoldem == other.IsHoldem &&
               IsOmaha == other.IsOmaha &&
               PlayersInHand.Equals(other.PlayersInHand) &&
               TableSize.Equals(other.TableSize) &&
               InitialStacksize.Equals(other.InitialStacksize) &&
               WentToShowdown == other.WentToShowdown &&
               DistanceToFish == other.DistanceToFish &&
               MaxFishVpip.Equals(other.MaxFishVpip) &&
               CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
               ActionFilter.Equals(other.ActionFilter) &&
               PreflopRange.AreRangesEqual(other.PreflopRange);
    }
}
