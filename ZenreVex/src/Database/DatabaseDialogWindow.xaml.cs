/*
 * Dialog window that loads its XAML and registers itself as RootWindow.
 */
namespace ZenreVex.Database
{
	using MaterialDalronexDesign;

	public partial class DatabaseDialogWindow : MaterialWindow
	{
		public DatabaseDialogWindow()
		{
			this.InitializeComponent();

			this.RootWindow = this;
		}
	}
}
