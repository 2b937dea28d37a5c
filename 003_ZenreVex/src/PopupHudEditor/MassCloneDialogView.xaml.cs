using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for MassCloneDialogView.xaml
	/// </summary>
	public partial class MassCloneDialogView : UserControl
	{

	}
}
