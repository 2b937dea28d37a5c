/*
 * Maps an AmountUnits value to its currency symbol: USD, EUR and GBP give "$", "€" and "£", and
 * any other value gives null.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public static class AmountUnitsExtenstions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbreviation(this AmountUnits units)
        {
            if (units == AmountUnits.USD)
                return "$";

            if (units == AmountUnits.EUR)
                return "€";

            if (units == AmountUnits.GBP)
                return "£";

            return null;
        }

    }
}
