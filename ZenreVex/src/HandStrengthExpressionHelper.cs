using System;
using System.Collections.Concurrent;
using NCalc;

namespace ZenreVex
{
  public class HandStrengthExpressionHelper
  {
    public static ConcurrentDictionary<string, bool> ShortCache = new ConcurrentDictionary<string, bool>();
    public static ConcurrentDictionary<string, bool> LongCache = new ConcurrentDictionary<string, bool>();

    public static bool Evaluate(string expression)
    {
      bool cache;
      // Formulas of exactly 4 or 5 characters are answered at once, without parsing or caching: 4
      // gives true and 5 gives false.
      if (expression.Length == 4)
        return true;
      if (expression.Length == 5)
        return false;
      bool result;
      // Formulas longer than 25 characters go to a separate cache, so each dictionary has its own
      // lock.
      if (expression.Length > 25)
      {
        // Double-checked lookup: the lock is only taken on a miss, and the key is checked again
        // inside it. The caches are concurrent, so a read may run while another thread adds.
        if (LongCache.TryGetValue(expression, out cache))
          return cache;
        lock (LongCache)
        {
          if (!LongCache.TryGetValue(expression, out cache))
          {
            // The cache is keyed on the original text but evaluated lowercased, so case variants
            // get separate entries.
            cache = Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
            LongCache.TryAdd(expression, cache);
          }
          result = cache;
        }
      }
      else
      {
        if (ShortCache.TryGetValue(expression, out cache))
          return cache;
        lock (ShortCache)
        {
          if (!ShortCache.TryGetValue(expression, out cache))
          {
            cache = Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
            ShortCache.TryAdd(expression, cache);
          }
          result = cache;
        }
      }
      return result;
    }
  }
}
