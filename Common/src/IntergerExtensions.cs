/*
 * Formats an int with group separators from the current culture and no decimals, so 1234567 gives
 * 1,234,567.
 */
using System.Runtime.CompilerServices;

namespace Common {
    public static class IntergerExtensions
    { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringWithComma(this int value) {
        return value.ToString("#,0"); 
    }
}
}
