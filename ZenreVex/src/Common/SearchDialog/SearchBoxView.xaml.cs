/*
 * Code-behind for a search text box control that exposes a watermark text and an option to take
 * keyboard focus once its inner text box has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// Interaction logic for SearchBoxView.xaml
	/// </summary>
	public partial class SearchBoxView : UserControl
	{
		/// <summary>
		/// Defaults to "Search filters..." when the host sets no Watermark.
		/// </summary>
		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SearchBoxView), new PropertyMetadata("Search filters..."));

		public string Watermark
		{
			get { return (string)GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}

		public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.Register("FocusOnLoad", typeof(bool), typeof(SearchBoxView), new PropertyMetadata(false));

		public bool FocusOnLoad
		{
			get { return (bool)GetValue(FocusOnLoadProperty); }
			set { SetValue(FocusOnLoadProperty, value); }
		}

		public SearchBoxView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Focus is requested on load only if FocusOnLoad is true; false leaves focus where it is.
		/// </summary>
		private void TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			if (FocusOnLoad)
				TextBox.Focus();
		}
	}
}
