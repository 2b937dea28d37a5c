using System.Windows;

namespace ZenreVex.Common
{
	/// <summary>
	/// Shown while the program shuts down after statistics changed, until the process ends.
	/// </summary>
	public partial class ShutDownWindow : Window
	{
		public ShutDownWindow()
		{
			InitializeComponent();
		}
	}
}
