/*
 * Computes the left indent of an operator between hand-strength cards, using the depth of the
 * nearest enclosing card. The margin is the deepest tree level minus that card's level, times
 * IndentPerTreeLevel, so operators of shallower cards are pushed further right. Operators with no
 * enclosing card get no margin.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor {
	public class HandStrengthOperatorPaddingConverter : MarkupConverter {
		public double IndentPerTreeLevel { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			HandStrengthCardOperatorViewModel operatorViewModel = (HandStrengthCardOperatorViewModel)value;

			HandStrengthExpressionPanelViewModel rootParent = ViewModelTreeHelper.FindRootParent<HandStrengthExpressionPanelViewModel>(operatorViewModel);
			// FindParent is used here rather than FindRootParent, so the level is that of the
			// nearest card and not the outermost one.
			HandStrengthCardViewModel parentCardViewModel = ViewModelTreeHelper.FindParent<HandStrengthCardViewModel>(operatorViewModel);
			if (rootParent != null && parentCardViewModel != null) {
				return new Thickness((rootParent.MaxCardsTreeLevel - parentCardViewModel.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
			}

			HandStrengthCardViewModel parentHandStrengthCardViewModel = ViewModelTreeHelper.FindRootParent<HandStrengthCardViewModel>(operatorViewModel);
			// Outside a panel, the deepest level is taken from every card under the outermost
			// card. For example, a deepest level of 4, a nearest card level of 2 and an indent of
			// 8 give 16.
			if (rootParent == null && parentCardViewModel != null && parentHandStrengthCardViewModel != null) {
				return
					new Thickness(
						(parentHandStrengthCardViewModel.GetAllCards().MaxOrDefault(x => x.TreeLevel) - parentCardViewModel.TreeLevel) * IndentPerTreeLevel,
						0,
						0,
						0
					);
			}

			////Для самой родительской карточки ничего не делаем
			return new Thickness(0);
		}
	}
}
