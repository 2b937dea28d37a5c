/*
 * Turns one player's part in one poker hand into a compact protobuf record used for reports and
 * filters. FromHand fills the record from a parsed Hand, one of its players and a base-stats
 * repository. Cash amounts are scaled by 100 into integers, while tournament chip amounts are kept
 * whole. Most flags and small enums are packed into the two Int64 words BitData and FilterData.
 * Each packed property reads or writes a bit range of one of those words through BitHelper, so
 * every setter rewrites the shared word, and Room and ConverterRoomId share the same range.
 */
using Common;
using HandEvaluator;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// The ProtoMember numbers identify each field in serialized data, so renumbering a member, or
	/// moving a field inside BitData or FilterData, changes how records stored earlier decode.
	/// </summary>
	[ProtoContract]
    public struct ReportHandData : IComparable<ReportHandData>
    {
        /// <summary>
        /// The only key CompareTo uses for ordering.
        /// </summary>
        [ProtoMember(1)]
        public DateTime Date;
        [ProtoMember(2)]
        public Int32 HandId;
        /// <summary>
        /// Cash hands store AmountWonInHand × 100, rounded (12.34 becomes 1234); tournaments store
        /// the chip amount truncated by the cast. AllInEvDiff, BBAmount and InitialStackSize use
        /// the same scaling.
        /// </summary>
        [ProtoMember(3)]
        public Int32 AmountWon;
        [ProtoMember(4)]
        public Int32 AllInEvDiff;
        /// <summary>
        /// FromHand stores the hash code of the table name here rather than the name itself.
        /// </summary>
        [ProtoMember(5)]
        public Int32 TableNameMask;
        [ProtoMember(6)]
        public Int32 BBAmount;
        [ProtoMember(7)]
        public Int32 InitialStackSize;
        /// <summary>
        /// The highest VPIP among the hand's non-regular players, truncated to a whole number by
        /// FromHand.
        /// </summary>
        [ProtoMember(8)]
        public Byte MaxFishVpip;
        /// <summary>
        /// Judging by the width and offset arguments used below, the layout is as follows. Bits 0–2
        /// hold IsZoom, IsCap and IsLimit. Bits 3–12 hold FishPositions and 13–16 hold Position.
        /// Bits 17–20 hold a room field that Room only reads. Bits 21–23 and 24–26 hold the table
        /// and player counts, 27–29 hold WentToSd, IsTourney and IsPotLimit, and 30–32 hold
        /// Currency. Bits 33–34 are the "count is 10" flags, bit 35 is IsOmaha and bits 36–42 hold
        /// the room id.
        /// </summary>
        [ProtoMember(9)]
        public Int64 BitData;
        /// <summary>
        /// Set only by the tournament branch of FromHand; it stays 0 for cash hands.
        /// </summary>
        [ProtoMember(10)]
        public Int32 TournamentId;
        /// <summary>
        /// The layout runs from bit 0 upward. It holds the four action rows (5, 6, 6 and 6 bits),
        /// HoleCardsCellNmb (16 bits at 23), LastStreet (39–40), AllInStreet's presence flag (41)
        /// and street (42–43). After those come the flop-position and won flags (44–46),
        /// PreflopActionFacing (47–50), PlayersCountOnFlop (51–52), the out-of-queue flag (53) and
        /// PositionOfFirstRaiser (54–57).
        /// </summary>
        [ProtoMember(11)]
        public Int64 FilterData;

        #region BitData
        #region Simple bool flags
        public Boolean IsZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 0, value); }
		}

		public Boolean IsCap
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 1); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 1, value); }
		}

		public Boolean IsLimit
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 2); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 2, value); }
		}

		public Int32 FishCount
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Counts the set bits of the FishPositions mask, one per non-regular player's
				// position.
				return BitHelper.GetBitsCount((Int32)FishPositions, true);
			}
		}

        public Positions FishPositions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Positions)BitHelper.GetBits(BitData, 10, 3); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (Int64)value, 10, 3); }
        }

		public Positions Position
		{
            // Only the bit index of the single-flag position is stored. A flag of 8 is stored as
            // log2(8) = 3 and read back as 1 << 3 = 8.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Positions)(1 << (Int32)BitHelper.GetBits(BitData, 4, 13)); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (Int64)Math.Log((Int32)value, 2), 4, 13); }
        }

        public Int32 TableSize
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Ten does not fit the 3-bit field, which holds 2–9 as value − 2. It gets its own
				// flag at bit 33, and the getter checks that flag first, so it takes precedence.
				if (BitHelper.GetBoolFromBits(BitData, 33))
					return 10;

				return (Int32)BitHelper.GetBits(BitData, 3, 21) + 2;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				if (value == 10)
				{
					BitData = BitHelper.SetBool(BitData, 33, true);
					return;
				}

				// For example, 6 is stored as 4 and read back as 4 + 2 = 6.
				BitData = BitHelper.SetBits(BitData, value - 2, 3, 21);
			}
        }

        public Int32 InitialPlayersCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the same scheme as TableSize, with its "10" flag at bit 34 and value − 2
                // stored at bits 24–26.
                if (BitHelper.GetBoolFromBits(BitData, 34))
                    return 10;

                return (Int32)BitHelper.GetBits(BitData, 3, 24) + 2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 10)
                {
                    BitData = BitHelper.SetBool(BitData, 34, true);
                    return;
                }

                BitData = BitHelper.SetBits(BitData, value - 2, 3, 24);
            }
        }

        public Boolean WentToSd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 27); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 27, value); }
        }

        public Boolean IsTourney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 28); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 28, value); }
        }

        public Boolean IsPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 29); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 29, value); }
        }
        #endregion

        /// <summary>
        /// FromHand sets this only for cash hands, so tournament records read the enum value 0.
        /// </summary>
        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Currencies)BitHelper.GetBits(BitData, 3, 30); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (Int64)value, 3, 30); }
        }

        public Boolean IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 35); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 35, value); }
        }

        /// <summary>
        /// Exposes the same 7-bit field that Room writes, as a raw integer.
        /// </summary>
        public Int32 ConverterRoomId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Int32)BitHelper.GetBits(BitData, 7, 36); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, value, 7, 36); }
        }

        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A zero in the 7-bit field falls back to the 4-bit field at offset 17. The setter
                // writes only the 7-bit field, so after any set the fallback is no longer read.
                Int64 convertedRoomId = BitHelper.GetBits(BitData, 7, 36);
                if (convertedRoomId == 0)
                    return (Rooms)BitHelper.GetBits(BitData, 4, 17);

                return (Rooms)convertedRoomId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (Int64)value, 7, 36); }
        }
        #endregion

        #region Not stored metric
        /// <summary>
        /// In $ or chips
        /// </summary>
        public Double BbAmountInDollarsOrChips
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Cash amounts were stored multiplied by 100, so they are divided back. A stored
				// 25 gives 0.25, while a tournament 25 stays 25 chips.
				if (!IsTourney)
					return BBAmount / 100.0;

				return BBAmount;
			}
        }

		public Double AmountWonInBb
		{
            // Both values share the same scaling, so the ratio is in big blinds: 150 / 50 = 3.0.
            // Because the division is in Double, a BBAmount of 0 gives infinity or NaN rather than
            // an exception.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Double)AmountWon / BBAmount; }
        }
        #endregion

        #region Filter data
        public PreflopActionRows PreflopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PreflopActionRows)BitHelper.GetBits(FilterData, 5, 0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 5, 0); }
        }

        public PostflopActionRows FlopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 5); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 6, 5); }
        }

        public PostflopActionRows TurnActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 11); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 6, 11); }
        }

        public PostflopActionRows RiverActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 17); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 6, 17); }
        }

        public Int32 HoleCardsCellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Int32)BitHelper.GetBits(FilterData, 16, 23); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, value, 16, 23); }
        }

        public Streets LastStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// A stored 0 means Preflop, and any other value is offset by 2. A street whose
				// underlying value is 4 is stored as 2 and read back as 4.
				Int64 data = BitHelper.GetBits(FilterData, 2, 39);
				return (Streets)(data == 0 ? (Int64)Streets.Preflop : data + 2);
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				if (value == Streets.Preflop)
				{
					FilterData = BitHelper.SetBits(FilterData, 0, 2, 39);
					return;
				}

				FilterData = BitHelper.SetBits(FilterData, (Int64)value - 2, 2, 39);
			}
        }

        public Streets? AllInStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Bit 41 marks presence; without it the 2-bit street field is ignored and the
				// result is null.
				if (!BitHelper.GetBoolFromBits(FilterData, 41))
					return null;

				Int64 data = BitHelper.GetBits(FilterData, 2, 42);
				return (Streets)(data == 0 ? (Int64)Streets.Preflop : data + 2);
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				if (value == null)
				{
					// Clears three bits starting at 41, so the presence flag and the stored street
					// are reset together.
					FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
					return;
				}

				FilterData = BitHelper.SetBool(FilterData, 41, true);
				// Values below 2 are clamped to 0, and the getter reads 0 back as Preflop.
				FilterData = BitHelper.SetBits(FilterData, Math.Max(0, (Int64)value - 2), 2, 42);
			}
        }

        public Boolean IsInPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 44); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 44, value); }
        }

        public Boolean IsOutOfPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 45); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 45, value); }
        }

        public Boolean WonHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 46); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 46, value); }
        }

        public PreflopActionFacing PreflopActionFacing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PreflopActionFacing)BitHelper.GetBits(FilterData, 4, 47); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 4, 47); }
        }

        public PlayersCountOnFlop PlayersCountOnFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PlayersCountOnFlop)BitHelper.GetBits(FilterData, 2, 51); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (Int64)value, 2, 51); }
        }

        public Boolean SomeonePostedBlindsOutOfQueue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 53); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 53, value); }
        }

        public Positions? PositionOfFirstRaiser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The ordinal is stored as bit index + 1, so that 0 can mean no raiser.
                Int32 positionOrdinal = (Int32)BitHelper.GetBits(FilterData, 4, 54);
                if (positionOrdinal == 0)
                    return null;

                return (Positions)(1 << (positionOrdinal - 1));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                {
                    FilterData = BitHelper.SetBits(FilterData, 0, 4, 54);
                    return;
                }

                // A flag of 16 is stored as log2(16) + 1 = 5 and read back as 1 << 4 = 16.
                FilterData = BitHelper.SetBits(FilterData, (Int64)Math.Log((Int32)value, 2) + 1, 4, 54);
            }
        }
        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportHandData FromHand(Hand hand, PlayerInHand player, Int32 handId, PlayersBaseStatsRepository baseStatsRepository)
        {
			ReportHandData rhd = new ReportHandData();

			rhd.Date = hand.DatePlayed;
			rhd.HandId = handId;
            // For cash hands, amounts are multiplied by 100 and rounded before the cast; for
            // tournaments the cast alone truncates any fraction.
            rhd.AmountWon = hand.IsTourney ? (Int32)player.AmountWonInHand : (Int32)((player.AmountWonInHand * 100).Rounded(0));
            rhd.AllInEvDiff = hand.IsTourney ? (Int32)player.AllInEvDiff : (Int32)((player.AllInEvDiff * 100).Rounded(0));
            rhd.WentToSd = player.WentToSd;
            rhd.TableNameMask = hand.TableName.GetHashCode();
            rhd.BBAmount = hand.IsTourney ? (Int32)hand.BBAmount : (Int32)((hand.BBAmount * 100).Rounded(0));
			// The Byte cast truncates the table size before the TableSize setter packs it.
			rhd.TableSize = (Byte)hand.TableSize;
			rhd.Room = hand.Room;
			rhd.Position = player.Position;
			rhd.InitialStackSize = hand.IsTourney ? (Int32)player.InitialStacksize : (Int32)((player.InitialStacksize * 100).Rounded(0));
			rhd.IsZoom = hand.IsZoom;
			// Tournament and cash records differ in the fields they fill: tournaments get
			// TournamentId, and cash hands get Currency.
			if (hand.IsTourney)
			{
				rhd.IsTourney = true;
				rhd.TournamentId = hand.TournamentInfo.TournamentId;
			}
			else
				rhd.Currency = hand.Currency;

            if (hand.IsCap)
                rhd.IsCap = true;
            if (hand.IsLimit)
                rhd.IsLimit = true;

            rhd.InitialPlayersCount = (Byte)hand.Players.Count;

            // Gathers the position mask and the highest known VPIP of every non-regular player. A
            // player with no base stats still adds their position but not a VPIP.
            Positions fishPositions = 0;
            Double maxFishVpipPercent = 0.0;
            foreach (PlayerInHand player2 in hand.Players.Where(x => x.IsReg == false))
            {
                BaseStats baseStats = baseStatsRepository.Get(player2.Nickname, hand.Room);
                if (baseStats != null && baseStats.Vpip > maxFishVpipPercent)
                    maxFishVpipPercent = baseStats.Vpip;

                fishPositions |= player2.Position;
            }
            rhd.FishPositions = fishPositions;
            // The cast drops the fraction; VPIPs of 34.7 and 52.2 give 52.
            rhd.MaxFishVpip = (Byte)maxFishVpipPercent;

			rhd.PreflopActionRow = player.PreflopActionRow;
			rhd.FlopActionRow = player.FlopActionRow;
			rhd.TurnActionRow = player.TurnActionRow;
			rhd.RiverActionRow = player.RiverActionRow;

			rhd.PreflopActionFacing = player.PreflopActionFacing;

			// Players whose pocket cards are unknown get cell 0.
			rhd.HoleCardsCellNmb = player.PocketCards?.GetPreflopCellNmb() ?? 0;

			rhd.LastStreet = player.LastActionStreet;
			rhd.AllInStreet = player.AlmostAllinStreet;
			rhd.IsInPositionFlop = player.IsInPositionFlop;
			rhd.IsOutOfPositionFlop = player.IsOutOfPositionFlop;
			rhd.WonHand = player.IsWinner;

            rhd.SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue;
			// A hand with no flop player list counts as 0 players on the flop.
			rhd.PlayersCountOnFlop = PlayersCountOnFlopHelper.ToPlayersCountOnFlop(hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0);
			rhd.PositionOfFirstRaiser = hand.PositionOfFirstRaiser;

			return rhd;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int32 CompareTo(ReportHandData other)
        {
            // Records with equal Dates return 1 instead of 0, so no two records ever compare as
            // equal, and each call claims that the receiver sorts after the other.
            Int32 result = Date.CompareTo(other.Date);
            if (result == 0)
                return 1;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Double DollarToUnits(Int32 amount, AmountUnits units)
        {
            // Dollar and chip amounts are returned unchanged.
            if (units == AmountUnits.Dollars)
                return amount;

            if (units == AmountUnits.Chip)
                return amount;

            // EUR and GBP divide by the configured rate; with a rate of 1.25, an amount of 100
            // gives 80. Any other unit throws.
            if (units == AmountUnits.EUR)
                return amount / Config.ConfigCurrencies.I.EuroToUsdRatio;

            if (units == AmountUnits.GBP)
                return amount / Config.ConfigCurrencies.I.PountToUsdRatio;

            throw new ArgumentOutOfRangeException(nameof(units));
        }
	}
}
