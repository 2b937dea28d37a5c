using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One action of a hand: the parsed action plus what Hand.Process works out around it.
    /// </summary>
    public class ActionInHand
    {
        public static ActionInHand FromParsedData(ActionParsedData data, Streets street)
        {
            return new ActionInHand
            {
                ParsedData = data,
                Nickname = data.Nickname,
                Type = data.Type ?? ActionTypes.None,
                Amount = data.Amount,
                IsAllin = data.IsAllin ?? false,
                Street = street
            };
        }

        public ActionParsedData ParsedData { get; set; }
        public string Nickname { get; set; }
        public ActionTypes Type { get; set; }
        public double Amount { get; set; }
        public Streets Street { get; set; }
        public Positions Position { get; set; }
        public string ShortAbbr { get; set; }
        public string PreviousActionStamp { get; set; }
        public int IndexOnStreet { get; set; }
        public bool IsAllin { get; set; }
        public bool IsAlmostAllin { get; set; }
        public bool IsHero { get; set; }
        public bool IsHeroLeftInHand { get; set; }
        public bool IsHeroByConfigLeftInHand { get; set; }
        public bool IsReg { get; set; }
        public bool IsFish { get; set; }
        public bool IsFishOrAtLeast2RegsLeft { get; set; }
        public bool IsRegVsFishAction { get; set; }
        public bool DoesOnlyUserLeftAsOpponent { get; set; }
        public byte PlayersLeftInHand { get; set; }
        public List<string> VillainsLeftInHand { get; set; }
        public bool NotFoldHappedBefore { get; set; }
        public bool IsNotFirstIn { get; set; }
        public bool IsFirstPlayersActionOnStreet { get; set; }
        public bool IsLastPlayersActionOnStreet { get; set; }
        public bool IsLastNotFoldActionOnStreet { get; set; }
        public bool IsInPositionToPlayersLeft { get; set; }
        public bool IsOutOfPositionToPlayersLeft { get; set; }
        public ActionInHand PreviousNonFoldAction { get; set; }
        public ActionInHand NextPlayersAction { get; set; }
        public ActionInHand NextVpipedVillainsAction { get; set; }
        public PlayerInHand NextPlayerToAct { get; set; }

        public double InitialPotOnStreet { get; set; }
        public double PotBeforeAction { get; set; }
        public double InvestmentInHand { get; set; }
        public double Stacksize { get; set; }
        public double StacksizeInBB { get; set; }
        public double StacksizeInM { get; set; }
        public double StacksizeToInitialPot { get; set; }
        public double EffStacksize { get; set; }
        public double EffStacksizeInBB { get; set; }
        public double EffStacksizeInM { get; set; }
        public double EffStacksizeToInitPot { get; set; }
        public double EffStacksizeToPot { get; set; }
        public double EffStacksizeToPrevAction { get; set; }
        public double EffStacksizeAmongVpiped { get; set; }
        public double EffStacksizeAmongVpipedInBB { get; set; }
        public double EffStacksizeAmongVpipedInM { get; set; }
        public double AmountEff { get; set; }
        public double AmountEffInBB { get; set; }
        public double AmountEffInM { get; set; }
        public double AmountToEffectiveStack { get; set; }
        public double AmountToInitialPot { get; set; }
        public double AmountToPot { get; set; }
        public double AmountToPrevAction { get; set; }
        public double AmountToCall { get; set; }
        public double BetAmountEff { get; set; }
        public bool IsRaisePossible { get; set; }
        public bool IsRaiseNotAllinPossible { get; set; }
        public bool IsCallAllinPossible { get; set; }
        public bool IsCallNotAllinPossible { get; set; }
        public Range PossibleRaiseAmountRange { get; set; } = new Range(0, 0);
        public Range PossibleBetAmountRange { get; set; }

        public override string ToString() => Nickname + " " + Type + " " + Amount;
    }
}
