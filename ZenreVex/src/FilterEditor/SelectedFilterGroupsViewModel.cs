/*
 * Keeps a list of filter-group view models that the user extends from a selection, and keeps it in
 * step with saves and deletions published through the event aggregator. Additions run through the
 * add command, which is enabled only while the selection holds something not yet listed. Save and
 * delete events match entries by model Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	public class SelectedFilterGroupsViewModel : ListViewModel<FilterGroup, FilterGroupViewModel>
	{
		private readonly UndoRedoManager undoRedoManager;
		public RelayCommand<System.Collections.IList> AddItemsCommand { get; set; }

		public SelectedFilterGroupsViewModel(List<FilterGroup> model, UndoRedoManager undoRedoManager = null, Func<FilterGroup, FilterGroupViewModel> createViewModelContructor = null) : base(model, undoRedoManager, createViewModelContructor)
		{
			this.undoRedoManager = undoRedoManager;
			AddItemsCommand = new RelayCommand<System.Collections.IList>(AddItems, CanAddItems);
			EventAggregator.GetEvent<MultiEntitySaved<FilterGroup>>().Subscribe(FilterGroup_Saved);
			EventAggregator.GetEvent<MultiEntityDeleted<FilterGroup>>().Subscribe(FilterGroup_Deleted);
		}

		private void AddItems(System.Collections.IList selectedItems)
		{
			// All additions share one undo transaction, so a multi-item add is undone in one step.
			using (new UndoTransaction(undoRedoManager, ""))
			{
				foreach (FilterGroupViewModel selectedItem in selectedItems)
				{
					if (!Items.Contains(selectedItem))
						AddItem(selectedItem);
				}
			}
		}

		private bool CanAddItems(System.Collections.IList selectedItems)
		{
			if (selectedItems == null)
				return false;
			// A null selection, an empty one or one already fully listed disables the command.
			foreach (FilterGroupViewModel selectedItem in selectedItems)
			{
				if (!Items.Contains(selectedItem))
					return true;
			}

			return false;
		}

		private void FilterGroup_Saved(FilterGroup filterGroup)
		{
			FilterGroupViewModel foundFilterGroupViewModel = Items.FirstOrDefault(x => x.Model.Id == filterGroup.Id);
			// Saves of groups not in this list are ignored.
			if (foundFilterGroupViewModel == null)
				return;
			foundFilterGroupViewModel.SetModel(filterGroup);
		}

		private void FilterGroup_Deleted(FilterGroup filterGroup)
		{
			// Iterates a copy because RemoveItem changes Items, and every entry with the deleted
			// Id is removed.
			Items.ToList().Where(x => x.Model.Id == filterGroup.Id).ForEach(RemoveItem);
		}
	}
}
