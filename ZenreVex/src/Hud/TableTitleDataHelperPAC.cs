/*
 * Derives title data from substrings of the title with no remote call. FLH marks limit; SNG, Sit &
 * Go or a leading Tour marks a tournament; PLO marks Omaha, and any other title counts as Hold'em.
 */
using ClientServerCommon;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class TableTitleDataHelperPAC : ITableTitleDataHelper
{
    public TableTitleData GetData(string tableTitle)
    {
        TableTitleData titleData = new TableTitleData()
        {
            TableTitle = tableTitle,
            IsLimit = tableTitle.Contains("FLH"),
            IsTourney = tableTitle.Contains("SNG") || tableTitle.StartsWith("Tour") || tableTitle.Contains("Sit & Go"),
            IsOmaha = tableTitle.Contains("PLO"),
            IsHoldem = !tableTitle.Contains("PLO")
        };

        if (titleData.IsTourney)
            titleData.BuyIn = tableTitle.ParseDouble(0)/(tableTitle.Contains("¢") ? 100 : 1);

        return titleData;
    }
}
