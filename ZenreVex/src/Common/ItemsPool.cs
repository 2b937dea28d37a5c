using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Items in the order they were first selected, with back and forward moves over them.
	/// </summary>
	public class ItemsPool<T>
	{
		private readonly List<T> items = new List<T>();
		private int selectedIndex = -1;

		public event Action<T> SelectedItemChanged;

		public bool HasNextItems => selectedIndex < items.Count - 1;

		public bool HasPreviousItems => selectedIndex > 0;

		public IEnumerable<T> GetAllItems() => items;

		public void SelectItem(T item)
		{
			int index = items.IndexOf(item);
			if (index < 0)
			{
				items.Add(item);
				index = items.Count - 1;
			}
			Select(index);
		}

		public void SelectNextItem()
		{
			if (HasNextItems)
				Select(selectedIndex + 1);
		}

		public void SelectPreviousItem()
		{
			if (HasPreviousItems)
				Select(selectedIndex - 1);
		}

		private void Select(int index)
		{
			selectedIndex = index;
			SelectedItemChanged?.Invoke(items[index]);
			Workflow.EventAggregator?.GetEvent<SelectedItemChangedInItemsPool<T>>().Publish(items[index]);
		}
	}
}
