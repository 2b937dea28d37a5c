/*
 * Builds and accumulates a player's poker winnings, kept apart as cash-game totals and tournament
 * totals and serialized with protobuf-net through the ProtoMember tags.
 * PlayerWinningsSummary.FromPlayerInHand turns one player's result in one hand into a one-hand
 * summary. Tournament hands fill only the tournament part, through its event methods. Other hands
 * fill only the cash part, through PlayerStatisticsWinData.FromPlayerInHand. Cash records are
 * merged with Add, and WinRate and EvWinRate derive per-100-hand rates from the summed big-blind
 * totals.
 */
using ProtoBuf;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Running cash totals: the money fields hold amounts converted to the configured main
    /// currency, the BB fields hold big blinds in the hand's own stakes, and HandsCount says how
    /// many hands were summed.
    /// </summary>
    [ProtoContract]
    public class PlayerStatisticsWinData
    {
        private double netWon;

        private double allinEv;

        private double netWonFromHero;

        private double netWonInBB;

        private double allinEvInBB;

        private int handsCount;

        /// <summary>
        /// The ProtoMember numbers are the wire tags, so changing or reusing one stops earlier
        /// serialized data from reading back into the same property.
        /// </summary>
        [ProtoMember(1)]
        public double NetWon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return netWon; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { netWon = value; }
        }

        [ProtoMember(2)] 
        public double AllinEv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return allinEv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { allinEv = value; }
        }

        [ProtoMember(3)]
        public double NetWonFromHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return netWonFromHero; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { netWonFromHero = value; }
        }

        [ProtoMember(4)]
        public double NetWonInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return netWonInBB; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { netWonInBB = value; }
        }

        [ProtoMember(5)]
        public double AllinEvInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return allinEvInBB; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { allinEvInBB = value; }
        }

        [ProtoMember(6)]
        public int HandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return handsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { handsCount = value; }
        }

        /// <summary>
        /// Big blinds won per 100 hands, computed from the stored totals and not serialized; for
        /// example 25 BB over 500 hands gives 25 * 100 / 500 = 5, and a zero or negative hand count
        /// returns 0 instead of dividing by zero.
        /// </summary>
        public double WinRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HandsCount <= 0)
                {
                    return 0.0;
                }

                return NetWonInBB * 100.0 / HandsCount;
            }
        }

        /// <summary>
        /// The same per-100-hand rate but from all-in EV, so -10 BB of EV over 200 hands gives -5.
        /// </summary>
        public double EvWinRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HandsCount <= 0)
                {
                    return 0.0;
                }

                return AllinEvInBB * 100.0 / HandsCount;
            }
        }

        /// <summary>
        /// Sums every stored field of data into this instance, so summing one-hand records yields
        /// totals from which the rate properties work; data must not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerStatisticsWinData data)
        {
            NetWon += data.NetWon;
            AllinEv += data.AllinEv;
            NetWonFromHero += data.NetWonFromHero;
            NetWonInBB += data.NetWonInBB;
            AllinEvInBB += data.AllinEvInBB;
            HandsCount += data.HandsCount;
        }

        /// <summary>
        /// Builds a one-hand record, so HandsCount is always 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            // Money amounts are converted from the hand's currency to the main currency taken from
            // ConfigCurrencies.
            double netWonInMainCurrency = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);
            
            // All-in EV is net won minus AllInEvDiff, e.g. won 50 with a diff of 20 gives an EV of
            // 30; the BB fields divide the unconverted amounts by hand.BBAmount, since both are in
            // the hand's currency, so 50 won at a big blind of 2 gives 25 BB.
            return new PlayerStatisticsWinData
            {
                HandsCount = 1,
                NetWon = netWonInMainCurrency,
                AllinEv = (netWonInMainCurrency - player.AllInEvDiff.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency)),
                NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonInBB = (player.AmountWonInHand / hand.BBAmount),
                AllinEvInBB = ((player.AmountWonInHand - player.AllInEvDiff) / hand.BBAmount)
            };
        }
    }

    /// <summary>
    /// One player's results with cash and tournament play kept apart.
    /// </summary>
    [ProtoContract]
    public class PlayerWinningsSummary
    {
        private PlayerStatisticsWinData cashWinData;

        private TournamentsWinData tournamentsWinData;

        /// <summary>
        /// Both parts are created here so the nested initializer in FromPlayerInHand and
        /// TotalHandsCount find objects rather than null.
        /// </summary>
        public PlayerWinningsSummary()
        {
            cashWinData = new PlayerStatisticsWinData();
            tournamentsWinData = new TournamentsWinData();
        }

        [ProtoMember(1)]
        public PlayerStatisticsWinData CashWinData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cashWinData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { cashWinData = value; }
        }

        [ProtoMember(2)]
        public TournamentsWinData TournamentsWinData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tournamentsWinData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tournamentsWinData = value; }
        }

        /// <summary>
        /// Counts the hands from both parts together.
        /// </summary>
        public int TotalHandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CashWinData.HandsCount + TournamentsWinData.HandsCount; }
        }

        /// <summary>
        /// Creates a summary for one hand; exactly one of the two parts gets data and the other
        /// keeps its empty constructor value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
		{
			PlayerWinningsSummary result;
			if (hand.IsTourney)
			{
				// The nested initializer sets HandsCount on the TournamentsWinData made by the
				// constructor rather than replacing it.
				result = new PlayerWinningsSummary
                {
                    TournamentsWinData =
                    {
                        HandsCount = 1
                    }
                };

                // When the player has left the tournament, the prize and buy-in with rake are
                // recorded; for point tournaments both are passed as 0, so they still count hands
                // but add no money.
                if (player.TournamentInfo.LeftTournament)
                {
                    result.TournamentsWinData.OnFinishedTournament(
						hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0.0 : player.TournamentInfo.Prize, 
						hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0.0 : hand.TournamentInfo.BuyInWithRake);
                }
				
                // A rebuy is recorded only when an amount is present, again as 0 for point
                // tournaments.
                if (player.TournamentInfo.RebuyAmount > 0.0)
                {
                    result.TournamentsWinData.OnDidRebuy(hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0.0 : player.TournamentInfo.RebuyAmount);
                }

                // Bounty money is zeroed for point tournaments, while the buy-in with rake is
                // passed as it stands.
                if (player.TournamentInfo.Bounty > 0.0)
                {
                    result.TournamentsWinData.AddBounty(hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0.0 : player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                }

				return result;
			}
			
			// Any hand that is not a tournament hand goes to the cash part.
			result = new PlayerWinningsSummary
            {
                CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand)
            };

            return result;
        }
    }
}
