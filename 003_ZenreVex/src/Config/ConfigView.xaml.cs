using System.Windows.Controls;

namespace ZenreVex.Config
{
	/// <summary>
	/// Interaction logic for ConfigView.xaml
	/// </summary>
	public partial class ConfigView : UserControl
	{
		/// <summary>
		/// Tab content is declared in ConfigView.xaml.
		/// </summary>
		public ConfigView()
		{
			InitializeComponent();
			ConfigPages.AddTo(Tabs);
		}
	}
}
