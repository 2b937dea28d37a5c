/*
 * Holds the code-behind for a background picker and a view model that keeps the chosen background
 * string, a list of recent colors and a color picker. SetModel loads the background and, if that
 * color is not among the recent colors, also sets it as the picker's selection. When the picker
 * reports a color that is not listed yet, it is added to the recent list and to the stored
 * background list, both lists are trimmed, and the configuration is saved.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using Clipboard = System.Windows.Clipboard;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	/// Логика взаимодействия для BackgroundDialogView.xaml
	/// </summary>
	public partial class BackgroundDialogView : UserControl {
		public BackgroundDialogView() {
			InitializeComponent();
		}
	}

	public class CustomBackgroundViewModel : ViewModelBase<string> {
		private string                  background;
		private ObservableCollection<string> lastSelectedColors;
		private ColorPickerViewModel    colorPicker;

		/// <summary>
		/// LastSelectedColors and ColorPicker must already be set, since both are used here.
		/// </summary>
		public override void SetModel(string model) {
			Background = model;
			if (!LastSelectedColors.Contains(model)) {
				ColorPicker.SelectedColor = model;
			}
		}

		public override string GetModel(string model) { return Background; }

		public string Background {
			get { return background; }
			set {
				background = value;
				RaisePropertyChanged("Background");
			}
		}

		public ObservableCollection<string> LastSelectedColors {
			get { return lastSelectedColors; }
			set {
				lastSelectedColors = value;
				RaisePropertyChanged("LastSelectedColors");
			}
		}

		public ColorPickerViewModel ColorPicker {
			get { return colorPicker; }
			set {
				colorPicker = value; 
				RaisePropertyChanged("ColorPicker");
			}
		}

		private void OnNewColorPickedFromMenu(string s) {
			LastSelectedColors.Add(s);
		}

		private void OnNewColorChosen(string s) { Background = s; }

		private void OnColorPickerSelectedColorChanged(ColorPickerViewModel x) {
			var selectColor = x.SelectedColor;
			if (!LastSelectedColors.Contains(selectColor)) {
				// Index 0 of the recent list stays in place and a new color goes just after it,
				// while the stored list takes it at its front. With six colors already listed, the
				// insert makes seven, and the last entry is then dropped from both lists, leaving
				// six.
				LastSelectedColors.Insert(1, selectColor);
				ConfigPopupHudEditor.I.LastSelectedBackgrounds.Insert(0, selectColor);

				if (LastSelectedColors.Count > 6) {
					LastSelectedColors.RemoveAt(LastSelectedColors.Count-1);
					ConfigPopupHudEditor.I.LastSelectedBackgrounds.RemoveLast();
				}
				// Saving happens only when a new color was added; picking a color that is already
				// listed changes nothing.
				ConfigPopupHudEditor.I.Save();
			}
		}
	}
}
