/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup.
 */
using MaterialDalronexDesign.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
	public partial class ConfigAutoImportView : UserControl
	{
		public ConfigAutoImportView()
		{
			InitializeComponent();
		}
	}
}
