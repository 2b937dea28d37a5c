using System.Windows.Controls;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{
	/// <summary>
	/// A search box over the list of a SearchInListDialogViewModel; the arrow keys move the
	/// selection between hits.
	/// </summary>
	public partial class SearchInListDialogView : UserControl
	{
		public SearchInListDialogView()
		{
			InitializeComponent();
		}

		private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (!(DataContext is IKeyUpDownObserver observer))
				return;
			if (e.Key == System.Windows.Input.Key.Down)
				observer.OnKeyArrowDownDown();
			else if (e.Key == System.Windows.Input.Key.Up)
				observer.OnKeyArrowUpDown();
		}
	}
}
