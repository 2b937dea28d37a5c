using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using HandEvaluator;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static HandEvaluator.PokerHandEvaluator;

namespace ZenreVex
{
    public class Board
	{
		public string BoardStr;
		public Streets LastStreet;
		public List<Card> Cards;
		public List<Card> FlopCards;
		public Card TurnCard;
		public Card RiverCard;
		public List<Card> TurnBoardCards;
		public List<Card> RiverBoardCards;
		// flop
		public Card FlopHighCard;
		public Card FlopSecondCard;
		public Card FlopThirdCard;
		// turn 
		public Card TurnHighCard;
		public Card TurnSecondCard;
		//river
		public Card RiverHighCard;
		public Card RiverSecondCard;

		public int GapFlop1;
		public int GapFlop2;

		public List<int> TurnGaps;
		public int MinNonZeroGapTurn;
		public int MaxGapTurn;

		public bool IsEmpty;
		public bool IsFlop3f;
		public bool IsFlop2f;

		public bool IsTurn2f;
		public bool IsTurnXXYY;
		public bool IsTurnXXYZ;
		public bool IsTurnXXXY;
		public bool IsTurnXXXX;
		public bool IsTurnOverCard;

		public bool IsTurnBoard4f;
		public bool IsTurnBoard3f;
		public bool IsTurnBoardRainbow;
		public bool IsTurnBoard4s;
		public bool IsTurnBoardInARowWith1Gap;

		public bool IsRiverXXYYZ;
		public bool IsRiverXXXYZ;
		public bool IsRiverXXXYY;
		public bool IsRiverXXXXY;
		public bool IsRiverOvercard;
		public bool IsRiverBoard5f;
		public bool IsRiverBoard4f;
		public bool IsRiverBoard3f;
		public bool IsRiver5s;
		public bool IsRiverBoard4s;
		public bool IsRiverBoardInARowWith1Gap;
		public bool IsFlopXXX;

		/// <summary>
		/// Only the distinct river ranks are passed in. The concatenated rank differences look for
		/// four ranks spanning five with one gap: with descending input, 9,8,7,5 gives "112". Under
		/// four cards it is false, so ranks is never left null.
		/// </summary>
		private bool IsRiverAscending(List<Card> riverDistinstCards)
		{
			if (IsRiver5s || riverDistinstCards.Count < 4)
				return false;

			string ranks = null;
			for (int i = 1; i < riverDistinstCards.Count; i++)
				ranks += riverDistinstCards[i - 1].Rank - riverDistinstCards[i].Rank;

			if (ranks.Contains("112") || ranks.Contains("211") || ranks.Contains("121"))
				return true;
			else if (RiverBoardCards.Any(x => x.Rank == 14))
				return RiverBoardCards.Where(x => x.Rank <= 5).DistinctBy(x => x.Rank, x => x.Rank).Count() == 3;
			return false;
		}

		public bool IsEmptyOnStreet(Streets street)
		{
			// Relies on Streets being declared in street order.
			return street > LastStreet;
		}

		public IEnumerable<Card> GetCardsOnStreet(Streets street)
		{
			// The numeric value of street is used as the card count, so Streets values must match
			// the cards dealt by that street. This throws if Cards is shorter.
			return Cards.GetRange(0, (int)street);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFlopPaired(out int pairedCard, out int thirdCard)
		{
			// A three-of-a-kind flop reports fixed outputs 3 and 2 without running the evaluator.
			if (IsFlopXXX)
			{
				pairedCard = 3;
				thirdCard = 2;
				return true;
			}

			// Both outputs stay 0 whenever the flop is not a pair.
			pairedCard = 0;
			thirdCard = 0;

			PokerHand flopEval = PokerHandEvaluator.Evaluate(FlopCards);
			if (flopEval.Type == PokerHands.Pair)
			{
				pairedCard = flopEval.TopCardNmb;
				thirdCard = flopEval.SecondCardNmb;
				return true;
			}

			return false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
		{
			return BoardStr;
		}
	}
}
