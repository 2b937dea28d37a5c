/*
 * WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
	public partial class HandDetailsView : UserControl
	{
		public HandDetailsView()
		{
			InitializeComponent();
		}
	}
}
