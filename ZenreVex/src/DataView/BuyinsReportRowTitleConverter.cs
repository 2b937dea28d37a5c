/*
 * Renders a BuyinRake row title as text, with the currency abbreviation before each amount. Points
 * show the buy-in alone; other currencies show buy-in and rake, e.g. with abbreviation X, buy-in
 * 10 and rake 1 give "X10+X1".
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class BuyinsReportRowTitleConverter : IReportRowTitleConverter
    {
        #region Methods

        public string Convert(object rowTitle)
        {
            // Unboxing throws for anything but a BuyinRake; CanConvert is the check for that.
            var buyinRake = (BuyinRake)rowTitle;

            var currency = buyinRake.Currency.ToAbbreviation();

            // A null buy-in gives the undefined text even when Rake or Currency are set.
            if (!buyinRake.BuyIn.HasValue)
            {
                return Properties.Common.Undefined;
            }

            if (buyinRake.Currency == Currencies.Points)
            {
                return $"{currency}{buyinRake.BuyIn}";
            }

            return $"{currency}{buyinRake.BuyIn}+{currency}{buyinRake.Rake}";
        }

        public bool CanConvert(object rowTitle)
        {
            return rowTitle is BuyinRake;
        }

        #endregion
    }
}
