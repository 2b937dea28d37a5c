/*
 * Keeps named caches that turn brush strings into frozen WPF brushes, so each distinct string is
 * parsed only once per cache. Default and FilterGroupsBrushes are two independent instances with
 * separate dictionaries.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Common
{
	public class BrushCache
	{
		public static BrushCache Default;

		public static BrushCache FilterGroupsBrushes;

		static BrushCache ()
		{
			Default = new BrushCache ();
			FilterGroupsBrushes = new BrushCache ();
		}

		/// <summary>
		/// Keyed by the raw input string, so "Red" and "#FFFF0000" are separate entries even if
		/// they give the same color.
		/// </summary>
		private Dictionary <string, Brush> _brushes = new Dictionary<string, Brush>();

		/// <summary>
		/// Converts string into Brush
		/// </summary>
		/// <param name="brushString"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Brush GetBrush(string brushString)
		{
			if(string.IsNullOrEmpty(brushString))
				return null;

			Brush res;
			if (_brushes.TryGetValue(brushString, out res))
				return res;

			// Only a cache miss reaches the converter; the brush is stored before Freeze, but it
			// is the same object, so the cache holds the frozen brush.
			res = (Brush)new BrushConverter().ConvertFromString(brushString);
			if (res != null)
			{
				_brushes.Add (brushString, res);
				// Freezing makes the shared brush unmodifiable and usable from other threads,
				// which is needed because every caller gets the same instance.
				res.Freeze();
			}

			return res;
		}
	}
}
