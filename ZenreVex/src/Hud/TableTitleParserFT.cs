/*
 * Parses table titles by substring: the table name comes from the text before the first hyphen,
 * and the cap, tournament, Rush, fixed-limit Hold'em and Omaha flags come from fixed markers
 * anywhere in the title.
 */
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class TableTitleParserFT : ITableTitleDataHelper
{
    public TableTitleData GetData(string tableTitle)
    {
        TableTitleData titleData = new TableTitleData();
        titleData.TableTitle = tableTitle;

        // EXAMPLE:  Van Diesel !-10 - Tournament - 2keur-2keur-400u Bounty Shootout [APPROVED FL Hold'em (No Limit, Cap 1M) - 20.00 - 25.00 USD] - Third booster drawn!

        int indexOf = tableTitle.IndexOf("-", System.StringComparison.Ordinal)-1;

        // The length is one less than the first hyphen's index, so for the example the hyphen at
        // 12 gives "Van Diesel " with its trailing space and without the "!". With no hyphen the
        // length is -2, and Substring throws ArgumentOutOfRangeException.
        titleData.TableName = tableTitle.Substring(0, indexOf);
        // Matches "CAP" or "Cap" but not other casings; the example title sets cap, tournament and
        // limit.
        titleData.IsCap = tableTitle.Contains("CAP") || tableTitle.Contains("Cap");
        titleData.IsTourney = tableTitle.Contains("Tournament");
        titleData.IsZoom =  tableTitle.Contains(" Rush ");
        titleData.IsLimit = tableTitle.Contains("FL Hold'em");
        titleData.IsOmaha = tableTitle.Contains(" Omaha ");
        titleData.IsHoldem = !titleData.IsOmaha;
        
        return titleData;
    }
}
