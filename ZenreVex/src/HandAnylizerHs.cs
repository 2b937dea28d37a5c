/*
 * Tests players in a hand against hand-strength filters built from cells joined in a boolean
 * expression. The constructor stores per-street hand-value and board bitmasks for every player. A
 * cell matches when, on each street where it sets a mask, the player's mask shares a bit with it,
 * and the board masks pass CompareBoard. Expressions are evaluated by putting each cell's True or
 * False in place of its key and handing the text to HandStrengthExpressionHelper. Compare also
 * works out an "Opp" result, a looser match in which a cell may still count when its hand value is
 * not reached.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class HandAnylizerHs
    {
	    /// <summary>
	    /// Keyed by nickname; a later player with the same nickname overwrites an earlier one.
	    /// </summary>
	    private readonly Dictionary<string, HandHsMask> _handMasks = new Dictionary<string, HandHsMask>();

		/// <summary>
		/// Stores every player's masks for the board the hand reached.
		/// </summary>
		public HandAnylizerHs(Hand hand)
		{
			var board = new Board(hand.Board);
			var flopBoard = BoardToMaskConverter.GetFlopMask(board);
			var turnBoard = BoardToMaskConverter.GetTurnMask(board);
			var riverBoard = BoardToMaskConverter.GetRiverMask(board);
			foreach (var player in hand.Players)
			{
				_handMasks[player.Nickname] = new HandHsMask
				{
					FlopHandValueMask = GetHandValues(Streets.Flop, player, board),
					TurnHandValueMask = GetHandValues(Streets.Turn, player, board),
					RiverHandValueMask = GetHandValues(Streets.River, player, board),
					// A player who folded before a street did not see its board.
					FlopBoardMask = player.LastSeenStreet >= Streets.Flop ? flopBoard : 0,
					TurnBoardMask = player.LastSeenStreet >= Streets.Turn ? turnBoard : 0,
					RiverBoardMask = player.LastSeenStreet >= Streets.River ? riverBoard : 0
				};
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname) => Compare(hsProxy, _handMasks[nickname]);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
	    {
		    // An unknown nickname hits only when the expression differs from string.Empty, so a
		    // null expression also counts as a hit.
		    if (!_handMasks.TryGetValue(nickname, out var mask)) 
			    return hsProxy.Exression != string.Empty;

		    return HitCase(hsProxy, _handMasks[nickname]);
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private HandValues GetHandValues(Streets street, PlayerInHand player, Board board)
        {
            // Unknown cards give zero masks, so any cell that sets a hand-value mask fails for
            // this player.
            if (!player.IsCardsKnown)
	            return 0;

            return HandValueEvaluator.GetHandValueMask(player.PocketCards.ListCards, board, street);
        }

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
	    {
		    // Two copies of the expression are filled in: the flop copy takes each cell's Case,
		    // and the turn copy takes its Opp.
		    var flopExpression = hsProxy.Exression;
		    var turnExpression = hsProxy.Exression;

			foreach (var pair in hsProxy.Cells)
		    {
			    var cellResult = Compare(pair.Value, handMask);

			    flopExpression = flopExpression.Replace(pair.Key, cellResult.Case.ToString());

			    // A negated board-hit cell whose Opp is true becomes False outright, so its
			    // negation is not undone below.
			    if (pair.Value.RequiresBoardHit && turnExpression.Contains("!" + pair.Key) && cellResult.Opp)
			    {
					turnExpression = turnExpression.Replace("!" + pair.Key, false.ToString());
				    continue;
			    }

			    turnExpression = turnExpression.Replace(pair.Key, cellResult.Opp.ToString());
		    }

		    // Any other negated True is read as True, so a negation cannot rule out an
		    // opportunity.
		    turnExpression = turnExpression.Replace("!" + true, true.ToString());

		    var isCase = HandStrengthExpressionHelper.Evaluate(flopExpression);
		    // A matched case always counts as an opportunity.
		    var opp = isCase || HandStrengthExpressionHelper.Evaluate(turnExpression);

		    var caseAndOpp = new CaseOpp();
		    caseAndOpp.Case = isCase;
		    caseAndOpp.Opp = opp;

		    return caseAndOpp;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
	    {
		    // An empty or null expression sets no limits and matches every hand.
		    if (string.IsNullOrEmpty(hsProxy.Exression))
			    return true;

		    if (hsProxy.IsSingleCellExpression)
			{
				// Выражение имеет одну клетку, поэтому только её и нужно считать
				var from = hsProxy.Cells.First();
			    return HitCase(from.Value, handMask);
		    }

		    // Происходят подставления во все плитки, затем вычисляется результат всего выражения
		    var expression = hsProxy.Exression;

		    // Keys are replaced as plain text with "True" or "False" before the whole expression
		    // is evaluated.
		    foreach (var cell in hsProxy.Cells)
		    {
				expression = expression.Replace(cell.Key, HitCase(cell.Value, handMask).ToString());
		    }

		    return HandStrengthExpressionHelper.Evaluate(expression);
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
	    {
		    // Пустая маска улицы не ограничивает
		    // Попадает по флопу
		    if (filterCellMask.FlopHandValueMask != 0 && (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) == 0)
			    return false;

		    // Попадает по терну
		    if (filterCellMask.TurnHandValueMask != 0 && (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) == 0)
			    return false;

		    // Попадает по ривёру
		    if (filterCellMask.RiverHandValueMask != 0 && (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) == 0)
			    return false;

		    return CompareBoard(filterCellMask, handMask);
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
		{
			var flopM = HitCase(filterCellMask, handMask);

			CaseOpp result = default(CaseOpp);
			result.Case = flopM;
			// && binds tighter than ||, so a non-hit counts as Opp only when the cell has no
			// hand-value masks or the player has a flop hand value, and the board also matches.
			result.Opp = flopM || ((filterCellMask.FlopHandValueMask == 0 && filterCellMask.TurnHandValueMask == 0 && filterCellMask.RiverHandValueMask == 0) || handMask.FlopHandValueMask > 0)
			    && CompareBoard(filterCellMask, handMask);

		    return result;
	    }

	    // ReSharper disable once MemberCanBePrivate.Global
		[MethodImpl(MethodImplOptions.NoInlining)]
	    public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
	    {
			// Если борд пустой, то с ним совпадает любой борд
			if ((handMask.FlopBoardMask & filterCellMask.FlopBoardMask) == 0 && filterCellMask.FlopBoardMask != 0)
			    return false;

			if ((handMask.TurnBoardMask & filterCellMask.TurnBoardMask) == 0 && filterCellMask.TurnBoardMask != 0)
				return false;

		    // The river follows the same rule as flop and turn: overlap passes, and otherwise only
		    // a zero filter mask passes.
		    if ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) != 0)
			    return true;

		    return filterCellMask.RiverBoardMask == 0;
	    }
    }
}
