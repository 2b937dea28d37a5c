/*
 * Code-behind for a WPF user control built from its XAML markup.
 */
namespace ZenreVex.FilterEditor
{
	using System.Windows.Controls;
	
	
	/// <summary>
	/// FilterActionDetailsView
	/// </summary>
	public partial class FilterActionDetailsView : System.Windows.Controls.UserControl {
		
		public FilterActionDetailsView() {
			// Loads the XAML layout; named child elements stay null until this runs.
			InitializeComponent();
		}
		
	}
}
