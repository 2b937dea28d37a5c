/*
 * Copies the game-type flags, table title and table name from parsed title data onto a hand. For
 * limit games it also halves both blind amounts, and for tournaments it attaches tournament info
 * that carries the buy-in.
 */
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class DynamicParseHelper
    {
        public static void ReadTitleData(ParseAndProcess.Hand hand, TableTitleData titleData)
        {
            hand.IsCap = titleData.IsCap;
            hand.IsLimit = titleData.IsLimit;
            hand.IsOmaha = titleData.IsOmaha;
            hand.IsTourney = titleData.IsTourney;
            hand.IsZoom = titleData.IsZoom;

            hand.TableTitle = titleData.TableTitle;
            hand.TableName = titleData.TableName;

            // This halves whatever blinds the hand already holds, so calling it twice on one hand
            // halves them twice, e.g. a big blind of 4 becomes 2 and then 1.
            if (titleData.IsLimit)
            {
                hand.BBAmount /= 2;
                hand.SBAmount /= 2;
            }

            if (hand.IsTourney)
            {
                // A missing buy-in (null) is stored as 0.
                hand.TournamentInfo = new HandTournamentInfo()
                {
                    BuyIn = titleData.BuyIn ?? 0
                };
            }
        }
    }
}
