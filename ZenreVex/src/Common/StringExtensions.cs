/*
 * Reads a number from a string, starting either at an index or just after a marker text, using the
 * parser StringReader's SkipTo and ReadDouble.
 */
using System;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Common
{
	public static class StringExtensions
	{
		public static double ReadDouble(this string str, string startingStr)
		{
			return str.ReadDouble(0, startingStr);
		}

		public static double ReadDouble(this string str, int startingIndex = 0, string startingStr = null)
		{
			// The marker is looked up only when startingIndex is 0; a missing marker returns 0.0.
			// For "len=3.5" and "len=", reading starts at index 4.
			if (startingIndex == 0 && startingStr != null)
			{
				startingIndex = str.IndexOf(startingStr, startingIndex, StringComparison.Ordinal);
				if (startingIndex == -1)
				{
					return 0.0;
				}
				startingIndex += startingStr.Length;
			}
			return new StringReader(str).SkipTo(startingIndex).ReadDouble();
		}
	}
}
