/*
 * Describes one game type as a set of flags plus player count, table size, big blind and optional
 * buy-in. It also tests whether a parsed Hand or table title data falls under that description.
 * Equals compares two descriptions, while the two Hits overloads compare a description against a
 * source. In both Hits overloads a zero BBAmount acts as a wildcard for the big blind.
 */
using System;
using ClientServerCommon;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    //что бы удобнее было работать с Hand, будем извлекать информацию об игре в структуру
    //для упрощения отлова рук по игровым типам
    public class GameTypeInHand : IEquatable<GameTypeInHand>
    {
        public bool IsHoldem;
        public bool IsOmaha;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int PlayersInHand;
        public int TableSize;
        public double BBAmount;
        public double? BuyIn;


        /// <summary>
        /// Compares the game flags, PlayersInHand, big blind and buy-in, with doubles going through
        /// IsAlmostEqual rather than ==; IsCash, IsTourney and TableSize are not part of this
        /// comparison.
        /// </summary>
        public bool Equals(GameTypeInHand other)
        {
            if (other is null || IsHoldem != other.IsHoldem || IsOmaha != other.IsOmaha || IsNoLimit != other.IsNoLimit
                || IsPotLimit != other.IsPotLimit || IsLimit != other.IsLimit
                || IsZoom != other.IsZoom || IsCap != other.IsCap
                || PlayersInHand != other.PlayersInHand || !BBAmount.IsAlmostEqual(other.BBAmount))
                return false;

            return BuyIn.IsAlmostEqual(other.BuyIn);
	    }
        public bool Hits(Hand hand)
        {
	        // Hand is checked through IsOmaha only, so holdem must be the opposite of
	        // hand.IsOmaha, and no-limit means the hand is neither limit nor pot-limit.
	        if (IsHoldem == hand.IsOmaha
	            || IsOmaha != hand.IsOmaha
	            || IsNoLimit != !(hand.IsLimit || hand.IsPotLimit)
	            || IsPotLimit != hand.IsPotLimit
	            || IsLimit != hand.IsLimit
	            || IsCash == hand.IsTourney
	            || IsTourney != hand.IsTourney
		        || IsZoom != hand.IsZoom
	            || IsCap != hand.IsCap
	            || PlayersInHand != hand.Players.Count
		        || TableSize != hand.TableSize
	            || !BBAmount.IsAlmostZero() && !BBAmount.IsAlmostEqual(hand.BBAmount))
                return false;

            // A missing BuyIn and a hand without TournamentInfo both count as 0, so a cash filter
            // matches cash hands; for a tourney, BuyIn 11 matches BuyIn 10 plus Rake 1.
            if ((BuyIn ?? 0).IsAlmostEqual(hand.TournamentInfo?.BuyInWithRake ?? 0))
                return true;

            // Otherwise a zero or missing BuyIn still matches any tourney played for Points.
            return (BuyIn ?? 0).IsAlmostZero() && hand.TournamentInfo?.Currency == Currencies.Points;
        }

        public bool Hits(TableTitleData data)
        {
            // Unlike Hits(Hand), zoom, player count and table size are not checked here, and a
            // null BuyIn accepts any buy-in.
            if (   IsHoldem != data.IsHoldem
                || IsOmaha != data.IsOmaha
                || IsNoLimit != !(data.IsLimit || data.IsPotLimit)
                || IsPotLimit != data.IsPotLimit
                || IsLimit != data.IsLimit
                || IsCash == data.IsTourney
                || IsTourney != data.IsTourney
                || IsCap != data.IsCap
                || !BBAmount.IsAlmostZero() && !BBAmount.IsAlmostEqual(data.BBAmount)
                || BuyIn != null && !BuyIn.IsAlmostEqual(data.BuyIn))
            {
                return false;
            }

            return true;
        }
    }
}
