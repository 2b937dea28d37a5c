/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	/// Логика взаимодействия для EditorBorderDialogView.xaml
	/// </summary>
	public partial class EditorBorderDialogView : UserControl {
		public EditorBorderDialogView() {
			InitializeComponent();
		}
	}
}
