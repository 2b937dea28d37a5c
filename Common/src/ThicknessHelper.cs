/*
 * Builds a Thickness of 1 on each chosen side and 0 elsewhere; for example, Create(true, false,
 * true, false) gives 1,0,1,0.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
    public class ThicknessHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thickness Create(bool left, bool top, bool right, bool bottom)
            => new Thickness(left ? 1: 0, top ? 1 : 0 , right ? 1 : 0, bottom ? 1 : 0);
    }
}
