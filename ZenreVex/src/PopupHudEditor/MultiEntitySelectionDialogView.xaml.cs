/*
 * Keeps an outer toggle button and a popup in step. Checking the button opens the popup and checks
 * a second toggle inside it. Unchecking that inner toggle, clicking the popup or the popup closing
 * in any way returns everything to closed and unchecked.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using Clipboard = System.Windows.Clipboard;
using Keyboard = System.Windows.Input.Keyboard;
using Point = System.Windows.Point;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	/// Логика взаимодействия для MultiEntitySelectionDialogView.xaml
	/// </summary>
	public partial class MultiEntitySelectionDialogView : UserControl {
		public MultiEntitySelectionDialogView() {
			InitializeComponent();
		}

		private void ToggleButton_Checked(object sender, RoutedEventArgs e) {
			// ActualWidth is the rendered width, so the name box in the popup matches the outer
			// one as laid out when the popup opens.
			tbProfileNameInMenu.Width = tbProfileName.ActualWidth;
			Popup.IsOpen = true;
			ToggleButtonInMenu.IsChecked = true;
		}

		private void ToggleButton_Unchecked(object sender, RoutedEventArgs e) { }

		private void ToggleButtonInMenu_Unchecked(object sender, RoutedEventArgs e) {
			ToggleButton.IsChecked = false;
			Popup.IsOpen = false;
		}

		private void Popup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			Popup.IsOpen = false;
		}

		/// <summary>
		/// Handles every way the popup can close, including the click handler above, so the outer
		/// button never stays checked over a closed popup.
		/// </summary>
		private void Popup_Closed(object sender, EventArgs e) {
			ToggleButton.IsChecked = false;
		}
	}
}
