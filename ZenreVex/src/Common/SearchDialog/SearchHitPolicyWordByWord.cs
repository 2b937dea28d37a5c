using System;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// A text is a hit when it contains every word of the searched text, in any order and case.
	/// Words that begin a word of the text rank higher: priority is 1 plus their count.
	/// </summary>
	public class SearchHitPolicyWordByWord : ISearchHitPolicy
	{
		private static readonly char[] Separators = { ' ', '\t' };

		public int GetHitPriority(string searchableText, string searchedText)
		{
			var words = (searchedText ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return 1;
			string text = searchableText ?? string.Empty;
			if (!words.All(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
				return 0;
			var textWords = text.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
			return 1 + words.Count(w => textWords.Any(t => t.StartsWith(w, StringComparison.OrdinalIgnoreCase)));
		}
	}
}
