/*
 * Caps popup height on tall screens: above 1080, 75% is used, so 1440 gives 1080, while 1080
 * itself stays unchanged.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class PopupHeightHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetPopupMaxHeight(double workingAreaHeight)
		{
			if ( workingAreaHeight > 1080 ) return workingAreaHeight * 0.75;
			return workingAreaHeight;
		}
	}
}
