using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
	public interface ISearchableItem
	{
		string SearchableText { get; }

		bool HitsSearchCriteria { get; set; }

		int SearchPriority { get; set; }
	}

	public interface ISearchableItemsProvider
	{
		IEnumerable<ISearchableItem> GetSearchableItems();
	}

	/// <summary>
	/// A folder of searchable items; HasSearchHitedItems is set when anything below it is a hit.
	/// </summary>
	public interface ISearchableFolder
	{
		bool HasSearchHitedItems { get; set; }

		IEnumerable<ISearchableFolder> GetChildSearhableFolders();

		IEnumerable<ISearchableItem> GetChildSearchableItems();
	}

	/// <summary>
	/// Priority of a text for a searched text; 0 means no hit.
	/// </summary>
	public interface ISearchHitPolicy
	{
		int GetHitPriority(string searchableText, string searchedText);
	}

	public interface IKeyUpDownObserver
	{
		void OnKeyArrowDownDown();

		void OnKeyArrowUpDown();
	}

	public interface ISearchBoxObserver
	{
		void OnSearchStarted();

		void OnSearchCompleted();

		void OnSearchedTextChanged(string searchedText);
	}
}
