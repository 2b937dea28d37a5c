/*
 * Works out which draws a hero's hole cards make with an incomplete board: flush draws and
 * backdoors from suit counts, then straight draws and gutshots from the ranks. Evaluate fills one
 * DrawEvaluationResult. For straights it pairs the hero's ranks with combinations of board ranks
 * to form four-rank sets, scores each set through GetStraightOptions, and reads a second,
 * different gutshot out as a straight draw. GetStraightOptions calls GetStraightOuts and scores an
 * ace again as rank 1. GetStraightOuts reports open-ended (2), one out (1) or none (0).
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

#endregion

namespace ZenreVex
{
	public class DrawEvaluate_Holdem : IDrawEvaluate
	{
		private List<Card> _boardCards;
		private List<Card> _heroCards;

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public DrawEvaluate_Holdem(List<Card> heroCards, List<Card> boardCards)
		{
			_heroCards = heroCards;
			_boardCards = boardCards;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public DrawEvaluationResult Evaluate()
		{
			var result = new DrawEvaluationResult();

			// With five board cards no card is left to come, so every flag stays false.
			if (_boardCards.Count >= 5)
				return result;

			var boardSuit = _boardCards.GetSuitStr();
			var heroSuit = _heroCards.GetSuitStr();

			// With suited hole cards, two board cards of that suit make four to a flush and one
			// makes a backdoor. AhighInFDro is set whenever the hero holds an ace, even when
			// neither draw is found.
			if (_heroCards.IsSuit())
			{
				var cardsCount = boardSuit.CountOf(heroSuit.First());
				if (cardsCount == 2)
					result.FlushDraw = true;
				else if (cardsCount == 1)
					result.Backdoor = true;
				result.AhighInFDro = _heroCards.SingleOrDefault(c => c.Rank == 14) != null;
			}
			else
			{
				for (var i = 0; i < heroSuit.Length; i++)
				{
					var heroSuitChar = heroSuit[i];
					// With offsuit hole cards, a flush draw needs three board cards in the suit of
					// one hole card, and only an ace of that suit counts as the high card.
					if (boardSuit.CountOf(heroSuitChar) == 3)
					{
						result.FlushDraw = true;
						result.AhighInFDro = _heroCards.SingleOrDefault(c => c.Rank == 14 &&
						                                                     c.Suit.ToAbbreviation()
							                                                     .Equals(heroSuitChar.ToString())) !=
						                     null;
					}
				}
			}

			// ------------------------------------

			var heroRanks = _heroCards.Select(card => card.Rank).ToList();
			// Check for pair with the board
			var intersection = _boardCards.Select(card => card.Rank).ToList().Intersect(heroRanks).ToList();
			// When both hero ranks pair the board, or a pocket pair matches a board rank, straight
			// checks are skipped and only the flush flags are returned.
			if (intersection.Count >= 2 || (_heroCards.IsPair() && intersection.Count == 1))
				return result;

			if (intersection.Count == 0) // Карманки не закрыты
			{
				var gt_shout = 0;
				// Both hole ranks are joined with two board ranks. Union drops duplicate ranks, so
				// a paired board or a pocket pair gives fewer than four values, and
				// GetStraightOuts scores that as no draw.
				foreach (var heroPlate in _boardCards.Select(card => card.Rank).ToList().GetCombo(2))
				{
					var DrawIs = GetStraightOptions(heroPlate.Union(heroRanks).ToList());
					if (DrawIs.StraightDraw)
					{
						result.StraightDraw = true;
						result.Gutshot = false;
						return result;
					}

					if (DrawIs.Gutshot)
					{
						// Two gutshots with different outs, for example 4 and 9, count as a double
						// gutshot and are reported as a straight draw.
						if (gt_shout != 0 && gt_shout != DrawIs.GutshotOut)
						{
							result.StraightDraw = true;
							return result;
						}

						gt_shout = DrawIs.GutshotOut;
					}
				}

				if (gt_shout != 0)
					result.Gutshot = true;
			}

			var aux = 0; // Вспомогательная гетшот переменная
			// Each hole rank that doesn't pair the board is joined with three board ranks. An
			// open-ender here doesn't return, so later combinations can still add a gutshot.
			foreach (var items in heroRanks.Where(card => !intersection.Contains(card)))
			{
				foreach (var heroPlate in _boardCards.Select(card => card.Rank).ToList().GetCombo(3))
				{
					var DrawIs = GetStraightOptions(heroPlate.Union(new List<int> { items }).ToList());
					if (DrawIs.StraightDraw)
					{
						result.StraightDraw = true;
						result.Gutshot = false;
					}

					if (DrawIs.Gutshot)
					{
						if (aux != 0 && aux != DrawIs.GutshotOut)
						{
							result.StraightDraw = true;
							return result;
						}

						aux = DrawIs.GutshotOut;
					}
				}

				if (aux != 0)
					result.Gutshot = true;
			}

			return result;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		private DrawEvaluationResult GetStraightOptions(List<int> values)
		{
			var result = new DrawEvaluationResult();
			var st = GetStraightOuts(values, out var gtOut);
			if (st == 2)
			{
				result.StraightDraw = true;
				result.Gutshot = false;
			}

			if (st == 1)
			{
				result.Gutshot = true;
				result.GutshotOut = gtOut;
			}

			// An ace is tried again as rank 1, and this recursion ends because the copy no longer
			// holds 14.
			if (!values.Contains(14))
				return result;

			// Туз как младшая карта
			var gutShoutCards = values.ToList();
			gutShoutCards.RemoveAll(el => el == 14);
			gutShoutCards.Add(1);

			var lowAceResult = GetStraightOptions(gutShoutCards);
			// A low-ace open-ender replaces the whole result with a plain straight draw.
			if (lowAceResult.StraightDraw)
				return new DrawEvaluationResult { StraightDraw = true };

			if (lowAceResult.Gutshot)
			{
				result.Gutshot = true;
				result.GutshotOut = gtOut;
			}

			return result;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetStraightOuts(List<int> values, out int gutShoutOut)
		{
			gutShoutOut = 0;

			// Проверка входных данных
			if (!values.IsDistinct() || values.Count != 4)
				return 0;

			var straightOutCounts = 0; // Аутсы
			int min_card = 0, max_card = 0;
			values.GetMinMax(ref min_card, ref max_card);
			if (values.IsInARowForDistinct())
			{
				// Four in a row not touching either end is open-ended: 6 7 8 9 returns 2.
				if (max_card != 14 && min_card != 1)
					return 2;

				// One-ended run: J Q K A gives out 10, and 1 2 3 4 gives out 5.
				gutShoutOut = max_card == 14 ? min_card - 1 : max_card + 1;

				return 1;
			}

			// Each missing rank from min-1 to max, clamped to 1..14, is appended, tested and
			// removed again, so the caller's list comes back unchanged. For 5 6 8 9, only 7
			// completes a row, so the out is 7.
			for (var card_int = min_card - 1; card_int <= max_card && card_int < 15 && card_int > 0; card_int++)
			{
				if (values.Contains(card_int))
					continue;

				values.Add(card_int);
				if (values.IsInARowForDistinct())
				{
					straightOutCounts++;
					gutShoutOut = card_int;
				}

				values.RemoveAt(values.Count - 1);
			}

			// With no out found, an ace-high set inside the wheel is checked: A 2 3 5 returns 1
			// with out 4, while A 2 4 K returns 0.
			if (straightOutCounts == 0 && max_card == 14 && min_card <= 5)
			{
				if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
				{
					gutShoutOut = new[] { 14, 2, 3, 4, 5 }.FirstOrDefault(x => !values.Contains(x));
					return 1;
				}

				return 0;
			}

			return straightOutCounts;
		}
	}
}
