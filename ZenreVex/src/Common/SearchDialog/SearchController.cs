using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// Marks the provider's items that hit the searched text, a delay after the last change, and
	/// reports the hits, best priority first. Folders under rootFolder learn whether they hold hits.
	/// </summary>
	public class SearchController
	{
		private readonly ISearchableItemsProvider provider;
		private readonly ISearchHitPolicy policy;
		private readonly ISearchableFolder rootFolder;
		private readonly int delayMs;
		private int searchVersion;

		public SearchController(ISearchableItemsProvider provider, ISearchHitPolicy policy, ISearchableFolder rootFolder, int delayMs)
		{
			this.provider = provider;
			this.policy = policy;
			this.rootFolder = rootFolder;
			this.delayMs = delayMs;
		}

		public event Action<List<ISearchableItem>> SearchResultsUpdated;

		public async Task SearchAsync(string searchedText)
		{
			int version = ++searchVersion;
			if (delayMs > 0)
				await Task.Delay(delayMs);
			// A newer text arrived during the delay: only the last one is searched.
			if (version == searchVersion)
				Search(searchedText);
		}

		public List<ISearchableItem> Search(string searchedText)
		{
			var items = provider.GetSearchableItems().Where(x => x != null).ToList();
			foreach (var item in items)
			{
				item.SearchPriority = policy.GetHitPriority(item.SearchableText, searchedText);
				item.HitsSearchCriteria = item.SearchPriority > 0;
			}
			if (rootFolder != null)
				MarkFolders(rootFolder);
			var results = items.Where(x => x.HitsSearchCriteria).OrderByDescending(x => x.SearchPriority).ToList();
			SearchResultsUpdated?.Invoke(results);
			return results;
		}

		private static bool MarkFolders(ISearchableFolder folder)
		{
			bool hasHits = folder.GetChildSearchableItems().Any(x => x.HitsSearchCriteria);
			foreach (var child in folder.GetChildSearhableFolders())
				hasHits |= MarkFolders(child);
			folder.HasSearchHitedItems = hasHits;
			return hasHits;
		}
	}
}
