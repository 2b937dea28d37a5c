/*
 * Code-behind for the street details view; it only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Interaction logic for StreetDetailsView.xaml
	/// </summary>
	public partial class StreetDetailsView : UserControl
	{
		public StreetDetailsView()
		{
			this.InitializeComponent();
		}
	}
}
