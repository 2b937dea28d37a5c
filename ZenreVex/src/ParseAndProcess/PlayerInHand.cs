using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One seated player of a hand: parsed data plus what Hand.Process works out.
    /// </summary>
    public class PlayerInHand
    {
        public static PlayerInHand FromParsedData(PlayerParsedData data)
        {
            return new PlayerInHand
            {
                SeatNmb = data.SeatNmb,
                Nickname = data.Nickname,
                InitialStacksize = data.Stacksize,
                IsSittingOut = data.IsSittingOut ?? false,
                IsHero = data.IsHero,
                PocketCards = data.PocketCards,
                PostedSmallBlindFirst = data.PostedSmallBlind ?? false,
                PostedBigBlindFirst = data.PostedBigBlind ?? false,
                PostedSmallBlindOutOfQueue = data.PostedSmallBlindOutOfQueue,
                PostedBigBlindOutOfQueue = data.PostedBigBlindOutOfQueue,
                ReturnedBet = data.ReturnedBet,
                PotWonAtSd = data.PotWonAtSd,
                AmountWonInHand = data.AmountWon ?? 0,
                TournamentInfo = PlayerHandTournamentInfo.FromParsedData(data.TournamentInfo)
            };
        }

        public int SeatNmb { get; set; }
        public string Nickname { get; set; }
        public double InitialStacksize { get; set; }
        public bool IsSittingOut { get; set; }
        public bool IsHero { get; set; }
        public PocketCards PocketCards { get; set; }
        public bool IsCardsKnown => PocketCards != null;
        public List<Card> ListCards => PocketCards?.ListCards;
        public int PreflopCardsNmb { get; set; }
        public bool PostedSmallBlindFirst { get; set; }
        public bool PostedBigBlindFirst { get; set; }
        public bool PostedSmallBlindOutOfQueue { get; set; }
        public bool PostedBigBlindOutOfQueue { get; set; }
        public double ReturnedBet { get; set; }
        public double UncalledBet { get; set; }
        public double PotWonAtSd { get; set; }
        public double AmountWonInHand { get; set; }
        public double AmountWonFromHero { get; set; }
        public double RakePaid { get; set; }
        public PlayerHandTournamentInfo TournamentInfo { get; set; }

        public int PositionIndex { get; set; }
        public Positions Position { get; set; }
        public Positions EstimatedPositionInNextHand { get; set; }
        public bool IsFirstToActInHand { get; set; }
        public bool IsReg { get; set; }
        public bool IsFolded { get; set; }
        public bool FoldedBeforeShowdown { get; set; }
        public bool WentToSd { get; set; }
        public bool IsWinner { get; set; }
        public bool SawFlop { get; set; }
        public bool WasHuOnFlop { get; set; }
        public bool DidVpip { get; set; }
        public bool OpenRaisedPreflop { get; set; }
        public bool Did3betPreflop { get; set; }
        public bool CalledOpenRaisePreflop { get; set; }
        public bool Called3betPreflop { get; set; }
        public bool IsInPositionFlop { get; set; }
        public bool IsOutOfPositionFlop { get; set; }
        public bool IsInPositionToHero { get; set; }
        public bool IsInPosistionToHeroPreflop { get; set; }
        public bool IsInPositionToHeroInNextHand { get; set; }
        public bool IsInPosistionToHeroPreflopNextHand { get; set; }
        public PreflopActionFacing PreflopActionFacing { get; set; }
        public Streets LastActionStreet { get; set; }
        public Streets LastSeenStreet { get; set; }
        public Streets? AllinStreet { get; set; }
        public Streets? AlmostAllinStreet { get; set; }
        public Dictionary<Streets, string> ActionStamps { get; set; }
        public PreflopActionRows PreflopActionRow { get; set; }
        public PostflopActionRows FlopActionRow { get; set; }
        public PostflopActionRows TurnActionRow { get; set; }
        public PostflopActionRows RiverActionRow { get; set; }

        public double InvestmentInHand { get; set; }
        /// <summary>
        /// What the player really risked: the investment without the returned bet.
        /// </summary>
        public double EffInvestmentInHand => InvestmentInHand - UncalledBet;
        public double InitialStacksizeInBB { get; set; }
        public double InitialStacksizeInM { get; set; }
        public double StacksizeOnHandsEnd { get; set; }
        public double? EffStackOnFirstAction { get; set; }
        public double? EffStackAmongVpipedOnFirstAction { get; set; }
        public double EffInitialStacksize { get; set; }
        public double EffInitialStacksizeInBB { get; set; }
        public double EffInitialStacksizeInM { get; set; }
        public double EffStackAmongNextPlayers { get; set; }
        public double EffStackAmongNextPlayersInBB { get; set; }
        public double EffStackAmongNextPlayersInM { get; set; }
        public double EffInitialStackVsHero { get; set; }
        public double EffInitialStackVsHeroInBB { get; set; }
        public double EffInitialStackVsHeroInM { get; set; }
        public double EstimatedInitialStackInNextHand { get; set; }
        public double EstimatedInitialStackInNextHandInBB { get; set; }
        public double EstimatedInitialStackInNextHandInM { get; set; }
        public double EstimatedEffInitialStackInNextHand { get; set; }
        public double EstimatedEffInitialStackInNextHandInBB { get; set; }
        public double EstimatedEffInitialStackInNextHandInM { get; set; }
        public double MaxPotToWin { get; set; }
        public double AllInEvInHand { get; set; }
        public double AllInEvDiff { get; set; }
        public double WinAllInChance { get; set; }

        /// <summary>
        /// The player's action codes on the street, e.g. "RC"; null when the player did not act there.
        /// </summary>
        public string GetActionStamp(Streets street) => ActionStamps != null && ActionStamps.TryGetValue(street, out var stamp) ? stamp : null;

        public override string ToString() => Nickname + " " + Position;
    }
}
