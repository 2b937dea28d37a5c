/*
 * Describes the community cards of a poker board. The constructor parses or takes the cards, then
 * computes flop, turn and river features in that order. It returns early once the dealt cards run
 * out, so fields for later streets keep their default values on shorter boards. Small static
 * helpers supply descending ranks, the largest suit count and rank group patterns, and
 * IsFlopPaired asks the hand evaluator about the flop.
 */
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
		/// A null or empty string yields an empty card list, so the board is treated as preflop.
		/// </summary>
		public Board(string boardStr) : this(string.IsNullOrEmpty(boardStr) ? new List<Card>() : boardStr.GetCards())
		{
		}

		/// <summary>
		/// Describes the board dealt so far: 0, 3, 4 or 5 cards in dealing order.
		/// </summary>
		public Board(List<Card> cards)
		{
			Cards = cards;
			BoardStr = string.Concat(cards.Select(x => x.Abbreviation));
			// One or two cards also count as empty and report Preflop; from three cards on, the
			// card count is cast straight to Streets.
			IsEmpty = cards.Count < 3;
			LastStreet = IsEmpty ? Streets.Preflop : (Streets)cards.Count;
			if (IsEmpty)
				return;

			FlopCards = cards.GetRange(0, 3);
			var flopRanks = Ranks(FlopCards);
			FlopHighCard = HighCard(FlopCards, 0);
			FlopSecondCard = HighCard(FlopCards, 1);
			FlopThirdCard = HighCard(FlopCards, 2);
			// Ranks are sorted descending, so gaps are never negative; for K-9-9 (13, 9, 9)
			// GapFlop1 is 4 and GapFlop2 is 0.
			GapFlop1 = flopRanks[0] - flopRanks[1];
			GapFlop2 = flopRanks[1] - flopRanks[2];
			IsFlopXXX = GapFlop1 == 0 && GapFlop2 == 0;
			IsFlop3f = MaxSuitCount(FlopCards) == 3;
			IsFlop2f = MaxSuitCount(FlopCards) == 2;
			if (cards.Count < 4)
				return;

			TurnCard = cards[3];
			TurnBoardCards = cards.GetRange(0, 4);
			TurnHighCard = HighCard(TurnBoardCards, 0);
			TurnSecondCard = HighCard(TurnBoardCards, 1);
			var turnDistinct = Ranks(TurnBoardCards).Distinct().ToList();
			// These are differences between neighbouring distinct ranks, so no gap is zero;
			// K-9-9-8 gives distinct ranks 13, 9, 8 and gaps [4, 1]. A four-of-a-kind turn leaves
			// a single rank and an empty list, which is why the two lines below fall back to 0.
			TurnGaps = turnDistinct.Skip(1).Select((x, i) => turnDistinct[i] - x).ToList();
			MinNonZeroGapTurn = TurnGaps.Count == 0 ? 0 : TurnGaps.Min();
			MaxGapTurn = TurnGaps.Count == 0 ? 0 : TurnGaps.Max();
			var turnSuits = MaxSuitCount(TurnBoardCards);
			IsTurn2f = turnSuits == 2;
			IsTurnBoard3f = turnSuits == 3;
			IsTurnBoard4f = turnSuits == 4;
			IsTurnBoardRainbow = TurnBoardCards.Select(x => x.Suit).Distinct().Count() == 4;
			// This needs four distinct ranks spanning three, like 9-8-7-6, or an ace plus three
			// ranks of at most 4, like A-4-3-2 (14, then 4, 3, 2, each at most 4).
			IsTurnBoard4s = turnDistinct.Count == 4 && (turnDistinct[0] - turnDistinct[3] == 3 || IsWheelRun(turnDistinct, 4));
			// This needs four distinct ranks spanning four with one hole, like 9-8-7-5 (9 - 5 =
			// 4).
			IsTurnBoardInARowWith1Gap = turnDistinct.Count == 4 && turnDistinct[0] - turnDistinct[3] == 4;
			// Group sizes are sorted largest first, so "211" matches any single-pair board
			// whichever card is paired.
			var turnGroups = GroupSizes(TurnBoardCards);
			IsTurnXXYZ = turnGroups == "211";
			IsTurnXXYY = turnGroups == "22";
			IsTurnXXXY = turnGroups == "31";
			IsTurnXXXX = turnGroups == "4";
			IsTurnOverCard = FlopCards.All(x => x.Rank < TurnCard.Rank);
			if (cards.Count < 5)
				return;

			RiverCard = cards[4];
			RiverBoardCards = cards.GetRange(0, 5);
			RiverHighCard = HighCard(RiverBoardCards, 0);
			RiverSecondCard = HighCard(RiverBoardCards, 1);
			var riverSuits = MaxSuitCount(RiverBoardCards);
			IsRiverBoard3f = riverSuits == 3;
			IsRiverBoard4f = riverSuits == 4;
			IsRiverBoard5f = riverSuits == 5;
			var riverDistinct = Ranks(RiverBoardCards).Distinct().ToList();
			IsRiver5s = riverDistinct.Count == 5 && (riverDistinct[0] - riverDistinct[4] == 4 || IsWheelRun(riverDistinct, 5));
			// This looks for any window of four neighbouring distinct ranks spanning three. A
			// five-card straight is excluded here, so this flag and IsRiver5s never both hold.
			IsRiverBoard4s = !IsRiver5s && Enumerable.Range(0, riverDistinct.Count - 3).Any(i => riverDistinct[i] - riverDistinct[i + 3] == 3);
			// This must run after IsRiver5s is set, because IsRiverAscending reads it.
			IsRiverBoardInARowWith1Gap = IsRiverAscending(RiverBoardCards.SelectDistictCards().OrderByDescending(x => x.Rank).ToList());
			var riverGroups = GroupSizes(RiverBoardCards);
			IsRiverXXYYZ = riverGroups == "221";
			IsRiverXXXYZ = riverGroups == "311";
			IsRiverXXXYY = riverGroups == "32";
			IsRiverXXXXY = riverGroups == "41";
			IsRiverOvercard = TurnBoardCards.All(x => x.Rank < RiverCard.Rank);
		}

		/// <summary>
		/// Rank values with duplicates kept, highest first.
		/// </summary>
		private static List<int> Ranks(List<Card> cards) => cards.Select(x => x.Rank).OrderByDescending(x => x).ToList();

		/// <summary>
		/// The card with the index-th highest distinct rank, or null when there are fewer ranks.
		/// </summary>
		private static Card HighCard(List<Card> cards, int index) => cards.SelectDistictCards().OrderByDescending(x => x.Rank).ElementAtOrDefault(index);

		/// <summary>
		/// The largest number of cards sharing one suit; on a flop, 3 means all three cards are
		/// suited.
		/// </summary>
		private static int MaxSuitCount(List<Card> cards) => cards.GroupBy(x => x.Suit).Max(x => x.Count());

		/// <summary>
		/// Rank group sizes from the largest, e.g. "211" for a paired four-card board.
		/// </summary>
		private static string GroupSizes(List<Card> cards) => string.Concat(cards.GroupBy(x => x.Rank).Select(x => x.Count()).OrderByDescending(x => x));

		/// <summary>
		/// The ace plays low: A-5-4-3(-2) make a run of count ranks.
		/// </summary>
		private static bool IsWheelRun(List<int> distinctRanks, int count) =>
			distinctRanks[0] == 14 && distinctRanks.Skip(1).All(x => x <= count) && distinctRanks.Count == count;

		/// <summary>
		/// Detects four distinct river ranks in a span with one hole. It returns false on a
		/// five-card straight or when there are fewer than four distinct ranks. Neighbouring gaps
		/// are appended as digits, so K-Q-J-9 gives "112", and any of "112", "211" or "121" counts.
		/// Otherwise a board holding an ace passes when exactly three distinct ranks of 5 or lower
		/// are present, which lets the ace play low.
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

		/// <summary>
		/// True for any street later than the last one dealt, relying on the order of the Streets
		/// values.
		/// </summary>
		public bool IsEmptyOnStreet(Streets street)
		{
			return street > LastStreet;
		}

		public IEnumerable<Card> GetCardsOnStreet(Streets street)
		{
			// Takes the first (int)street cards, using the Streets value as a card count;
			// List.GetRange throws when that count exceeds Cards.Count.
			return Cards.GetRange(0, (int)street);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFlopPaired(out int pairedCard, out int thirdCard)
		{
			// A three-of-a-kind flop reports its own rank for both outputs without running the
			// evaluator.
			if (IsFlopXXX)
			{
				pairedCard = FlopCards[0].Rank;
				thirdCard = FlopCards[0].Rank;
				return true;
			}

			// Any evaluator result other than Pair returns false with both outputs left at 0.
			pairedCard = 0;
			thirdCard = 0;

			PokerHand flopEval = PokerHandEvaluator.Evaluate(FlopCards);
			if (flopEval.Type == PokerHands.Pair)
			{
				// For a pair, both outputs come from the evaluator's TopCardNmb and SecondCardNmb.
				pairedCard = flopEval.TopCardNmb;
				thirdCard = flopEval.SecondCardNmb;
				return true;
			}

			return false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
		{
			// Returns the abbreviations joined once in the constructor, so later changes to Cards
			// are not reflected here.
			return BoardStr;
		}
	}
}
