/*
 * View model for a dialog that lets the user pick one item from a list by typing search text and
 * moving with the arrow keys. It hands its items to a SearchController through GetSearchableItems
 * and receives filtered hits back in OnSearchResultUpdated. It keeps SelectedItem on an item whose
 * HitsSearchCriteria flag is set. The OK command raises DialogSuccess with SelectedItem as the
 * dialog result, and Cancel raises DialogCanceled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.Common.SearchDialog
{
	public class SearchInListDialogViewModel<T> : ObservableObject, ISearchableItemsProvider, IKeyUpDownObserver, IDialogViewModel<T> where T: ISearchableItem
	{
		public bool ShowItems { get; set; }

		public SearchInListDialogViewModel(string watermark, IEnumerable<T> itemsToSeach, bool showItems = false)
		{
			this.ShowItems = showItems;
			this.Items = itemsToSeach.ToObservableCollection();
			// The controller gets this view model as its item provider, and the field keeps it so
			// the constructor can subscribe to its result updates below.
			SearchBox = new SearchBoxViewModel(searchController = new SearchController(this, new SearchHitPolicyWordByWord(), null, 300));
			SearchBox.SearchTextChanged += OnSearchTextChanged;
			SearchBox.Watermark = watermark;


			searchController.SearchResultsUpdated += OnSearchResultUpdated;
		}

		private SearchController searchController;

		public SearchBoxViewModel SearchBox
		{
			get
			{
				return searchBox;
			}
			set
			{
				this.searchBox = value;
				base.RaisePropertyChanged("SearchBox");
			}
		}
		private SearchBoxViewModel searchBox;

		public ObservableCollection<T> Items
		{
			get
			{
				return itemsToUse;
			}
			set
			{
				this.itemsToUse = value;
				base.RaisePropertyChanged("Items");
			}
		}
		private ObservableCollection<T> itemsToUse;

		public ObservableCollection<T> SearchResults
		{
			get
			{
				return searchResults;
			}
			set
			{
				this.searchResults = value;
				base.RaisePropertyChanged("SearchResults");
			}
		}
		private ObservableCollection<T> searchResults;

		public T SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				this.selectedItem = value;
				base.RaisePropertyChanged("SelectedItem");
			}
		}
		private T selectedItem;
		
		/// <summary>
		/// Keeps the current selection while it still matches; otherwise selects the first matching
		/// item in Items, or the type's default when none match. Example: selected B stops matching
		/// and Items is [A(no), C(hit)], so C becomes selected.
		/// </summary>
		private void OnSearchTextChanged(string text)
		{
            if (SelectedItem != null)
            {
                T item = SelectedItem;
                if (item.HitsSearchCriteria)
                {
                    return;
                }
            }

            //first default selected hit value
            SelectedItem = Items.FirstOrDefault(x => x.HitsSearchCriteria);
        }

		#region KeyUpDown
		/// <summary>
		/// Moves the selection to the next matching item below it in the list on show
		/// (SearchResults while searching, otherwise Items). With no selection, a selection missing
		/// from that list, or no later match, nothing changes and it does not wrap around. Example:
		/// [A(hit), B(no), C(hit)] with A selected scans index 1, then 2, and selects C.
		/// </summary>
		public void OnKeyArrowDownDown()
		{
			var itemsToUse = SearchBox.IsSearching ? SearchResults : Items;

			if (SelectedItem != null)
			{
				var idxOfSelected = itemsToUse.IndexOf(SelectedItem);
				if (idxOfSelected != -1)
				{
					int startDownIdxOfSelected = idxOfSelected + 1;
					for (int i = startDownIdxOfSelected; i < itemsToUse.Count; i++)
					{
                        if (itemsToUse[i].HitsSearchCriteria)
                        {
                            //select item
							SelectedItem = itemsToUse[i];
                            return;
                        }
                    }
				}
			}
		}

        /// <summary>
        /// Mirror of the down handler, scanning from the index above the selection back to 0 and
        /// stopping at the first matching item.
        /// </summary>
        public void OnKeyArrowUpDown()
        {
			var itemsToUse = SearchBox.IsSearching ? SearchResults : Items;
            if (this.SelectedItem != null)
            {
                var idxOfSelected = itemsToUse.IndexOf(SelectedItem);
                if (idxOfSelected != -1)
                {
                    //start from upper
                    for (int i = idxOfSelected - 1; i >= 0; i--)
                    {
                        if (itemsToUse[i].HitsSearchCriteria)
                        {
							SelectedItem = itemsToUse[i];
                            return;
                        }
                    }
                }
            }
        }
		#endregion

		#region Commands
		public System.Windows.Input.ICommand CancelCommand
		{
			get
			{
				return new RelayCommand(() => { DialogCanceled(); });
			}
		}

		public System.Windows.Input.ICommand OkCommand
		{
			get
			{
				// OK can run only while something is selected; each read of the property builds a
				// new command.
				return new RelayCommand(() => { DialogSuccess(); }, () => { return SelectedItem != null; });
			}
		}
		#endregion

		#region DialogViewModel

		public event Action DialogSuccess;
		public event Action DialogCanceled;

		public T DialogResult
		{
			get
			{
				return SelectedItem;
			}
		}
		#endregion

		#region ISearchableItemsProvider
		public IEnumerable<ISearchableItem> GetSearchableItems()
		{
			return Items.Select(x => x as ISearchableItem);
		}
		#endregion

		/// <summary>
		/// Hits arrive as ISearchableItem and are cast back to T, then replace SearchResults as a
		/// new collection, which raises its change notification.
		/// </summary>
		private void OnSearchResultUpdated(List<ISearchableItem> x)
		{
			SearchResults = x.Select(y => (T)y).ToObservableCollection();
		}
	}
}
