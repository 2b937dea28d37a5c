using System.Globalization;

namespace ZenreVex.Common
{
    public static class BigNumberHelper
    {
        /// <summary>The number shortened with K or M from 10000 on, e.g. 25000 gives "25K" and 1500000 gives "1.5M".</summary>
        public static string GetFormatted(int value)
        {
            if (value >= 1000000 || value <= -1000000)
                return (value / 1000000d).ToString("0.#", CultureInfo.InvariantCulture) + "M";
            if (value >= 10000 || value <= -10000)
                return (value / 1000d).ToString("0.#", CultureInfo.InvariantCulture) + "K";
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
