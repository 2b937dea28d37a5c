using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchHelper
    {
        /// <summary>At most maxCount items whose text contains searchedText, ignoring case, in their given order.</summary>
        public static List<T> SearchByContain<T>(string searchedText, IEnumerable<T> items, Func<T, string> getText, int maxCount)
        {
            return items.Where(x => (getText(x) ?? string.Empty).IndexOf(searchedText ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0).Take(maxCount).ToList();
        }
    }
}
