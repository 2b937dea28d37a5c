/*
 * Declares two Prism events that carry an ActionRowViewModel, for a row being selected or
 * unselected. The code-behind of the action tab view only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
	public class ActionRowSelected : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ActionRowViewModel>
	{
	}

	public class ActionRowUnselected : Microsoft.Practices.Prism.Events.CompositePresentationEvent<ActionRowViewModel>
	{
	}

	/// <summary>
	/// Interaction logic for FilterActionTabView.xaml
	/// </summary>
	public partial class FilterActionTabView : UserControl
	{
		public FilterActionTabView()
		{
			InitializeComponent();
		}
	}
}
