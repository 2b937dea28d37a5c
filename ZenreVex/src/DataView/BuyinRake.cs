/*
 * A value type pairing a net buy-in and a rake with a currency. BuyInTotal adds the two back
 * together, rounded to two places.
 */
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public struct BuyinRake : IHasCurrency
    {
        #region Members

        public double? BuyIn;
        public double? Rake;
        #endregion

        #region Properties

        public Currencies Currency { get; set; }

        public double? BuyInTotal
        {
            get
            {
                // Lifted addition gives null if either part is null, so the total is null rather
                // than partial.
                var total = BuyIn + Rake;
                return total == null ? (double?)null : total.Value.Rounded(2);
            }
        }
        #endregion
    }
}
