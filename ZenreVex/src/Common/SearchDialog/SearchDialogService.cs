using System;
using System.Collections.Generic;
using System.Windows;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// Shows a modal search-in-list dialog over the items; the chosen item, or null when cancelled.
	/// </summary>
	public static class SearchDialogService<T> where T : class, ISearchableItem
	{
		public static T ShowSearchDialog(string watermark, IEnumerable<T> items, Action<Window> applyWndStyle = null)
		{
			var viewModel = new SearchInListDialogViewModel<T>(watermark, items);
			return new DialogService().ShowDialog<T>(viewModel, new OkCancelDialogView(new SearchInListDialogView()), applyWndStyle);
		}
	}
}
