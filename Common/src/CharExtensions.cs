/*
 * Character classifiers built on plain ordinal comparisons, so only ASCII '0' to '9' count as
 * digits, unlike char.IsDigit, which also accepts other Unicode decimal digits.
 */
using System;

namespace Common
{
  public static class CharExtensions
  {
    public static bool IsPointOrComma(this Char c)
    {
      return c == '.' || c == ',';
    }

    public static bool IsNonZeroDigit(this Char c)
    {
      return '1' <= c && c <= '9';
    }
        
    public static bool IsDigit(this Char c)
    {
      return '0' <= c && c <= '9';
    }

    public static bool IsDigitOrComma(this Char c)
    {
      return ('0' <= c && c <= '9') || c == ',';
    }

    public static bool IsDigitPointOrComma(this Char c)
    {
      return ('0' <= c && c <= '9') || c == '.' || c == ',';
    }

    public static bool IsCardRank(this Char c)
    {
      // Ranks are '2' to '9' plus uppercase T, J, Q, K and A, while lowercase letters, '0' and '1'
      // do not match.
      return ('2' <= c && c <= '9') || c == 'T' || c == 'J' || c == 'Q' || c == 'K' || c == 'A';  
    }

    public static bool IsCardSuit(this Char c)
    {
      // Only lowercase suit letters are accepted.
      return c == 'c' || c == 'd' || c == 'h' || c == 's';
    }

    public static bool IsCurrencyChar(this Char c)
    {
      return c == '$' || c == '€' || c == '£';
    }
  }
}
