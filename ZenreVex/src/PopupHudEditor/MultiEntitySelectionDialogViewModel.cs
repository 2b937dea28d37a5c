/*
 * View model for picking one item from an observable list of entities, and for creating, cloning,
 * renaming and deleting items through a factory that may show dialogs. Each command updates
 * AvailableItems and SelectedItem together: a new or cloned item is added, selected and put into
 * edit mode, and deleting the selected item clears the selection. Views bind to the properties and
 * commands, and other code follows the selection through SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor {
	public class MultiEntitySelectionDialogViewModel<T> : ObservableObject where T : MultiEntity, new() {
		private FactoryWithDialogs<T>   factory;
		private T                       selectedProfile;

		public event Action<T> SelectedItemChanged;

		public MultiEntitySelectionDialogViewModel(FactoryWithDialogs<T> factory, ObservableCollection<T> availableItems) {
			this.factory = factory;
			AvailableItems = availableItems;
			InitializeCommands();
		}

		/// <summary>
		/// SelectedItemChanged fires only on a real change; the property notification always fires.
		/// </summary>
		public T SelectedItem {
			get { return selectedProfile; }
			set {
				var changed = value != selectedProfile;
				selectedProfile = value;
				// The event is invoked directly, so a subscriber must be attached before the
				// selection first changes.
				if(changed)
					SelectedItemChanged(value);
				RaisePropertyChanged("SelectedItem");
			}
		}

		private ObservableCollection<T> availableItems;

		public ObservableCollection<T> AvailableItems {
			get { return availableItems; }
			set { availableItems = value;
				RaisePropertyChanged("AvailableItems");
			}
		}

		private bool isSelectedItemInEditMode;

		public bool IsSelectedItemInEditMode {
			get { return isSelectedItemInEditMode; }
			set {
				isSelectedItemInEditMode = value;
				RaisePropertyChanged("IsSelectedItemInEditMode");
			}
		}

		private void InitializeCommands() {
			// Rename only switches to edit mode, and it is enabled only while an item is selected.
			RenameCommand = new RelayCommand(() => { IsSelectedItemInEditMode = true; }, () => SelectedItem != null);
			CreateCommand = new RelayCommand(() => {
				// A null result means the factory created nothing, and the list and selection stay
				// as they were.
				var elem = factory.CreateObject("new name");
				if (elem != null) {
					AvailableItems.Add(elem);
					SelectedItem = elem;
					IsSelectedItemInEditMode = true;
				}
			});
			CloneCommand = new RelayCommand(() => {
				// The clone's name comes from the selected item, which the enable check guarantees
				// is not null.
				var parameterValues = factory.CloneObject(SelectedItem.CreateCloneName(), SelectedItem);
				if (parameterValues != null) {
					AvailableItems.Add(parameterValues);
					SelectedItem = parameterValues;
					IsSelectedItemInEditMode = true;
				}
			}, () => SelectedItem != null);

			DeleteCommand = new RelayCommand<T>(obj => {
				// The item is removed only if the factory's dialog confirms deletion. If it was
				// selected, the selection is set to null, which raises SelectedItemChanged with
				// null.
				if (factory.DeleteWithDialog(obj)) {
					AvailableItems.Remove(obj);
					if (SelectedItem == obj) {
						SelectedItem = null;
					}
				}
			},x=>x!=null);

			// The parameter is not checked, so a null parameter clears the selection.
			SwitchSelectedItemCommand = new RelayCommand<T>(x => { SelectedItem = x; });
		}


		public RelayCommand CloneCommand { get;  set; }
		public ICommand CreateCommand { get;  set; }
		public RelayCommand<T> DeleteCommand { get; set; }
		public RelayCommand<T> SwitchSelectedItemCommand { get; set; }
		public ICommand RenameCommand { get; set; }
	}
}
