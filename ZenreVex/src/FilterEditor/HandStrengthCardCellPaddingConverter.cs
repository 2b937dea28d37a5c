/*
 * Computes the left indent of a card cell so that cards line up by tree depth. The margin is the
 * distance from the deepest tree level to the level of the cell's parent card, times
 * IndentPerTreeLevel.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor {
	public class HandStrengthCardCellPaddingConverter : MarkupConverter {
		public double IndentPerTreeLevel { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			HandStrengthCardCellViewModel cell = (HandStrengthCardCellViewModel)value;

			HandStrengthExpressionPanelViewModel rootParent = ViewModelTreeHelper.FindRootParent<HandStrengthExpressionPanelViewModel>(cell);
			// Inside an expression panel, the panel's maximum level is used. For example, max 3,
			// parent level 1 and an indent of 10 give a left margin of 20.
			if (rootParent != null && cell.ParentCard != null) {
				return new Thickness((rootParent.MaxCardsTreeLevel - cell.ParentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
			}

			HandStrengthCardViewModel parentCardViewModel = ViewModelTreeHelper.FindRootParent<HandStrengthCardViewModel>(cell);
			// Without a panel, the deepest level among all cards under the root card is used
			// instead.
			if (rootParent == null && parentCardViewModel != null && cell.ParentCard != null) {
				return new Thickness((parentCardViewModel.GetAllCards().MaxOrDefault(x => x.TreeLevel) - cell.ParentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
			}

			//Для самой родительской карточки ничего не делаем
			return new Thickness(0);
		}
	}
}
