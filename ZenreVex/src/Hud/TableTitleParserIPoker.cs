/*
 * Parses table titles split by a pipe: the trimmed text before the first pipe is the table name,
 * and the tournament, Speed, fixed-limit Hold'em and Omaha flags come from fixed markers.
 */
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class TableTitleParserIPoker : ITableTitleDataHelper
{
    public TableTitleData GetData(string tableTitle)
    {
        TableTitleData titleData = new TableTitleData();
        titleData.TableTitle = tableTitle;

        int indexOf = tableTitle.IndexOf("|", System.StringComparison.Ordinal);

        // A title without a pipe makes the index -1, and Substring throws
        // ArgumentOutOfRangeException.
        titleData.TableName = tableTitle.Substring(0, indexOf).Trim();
        titleData.IsTourney = tableTitle.Contains("| Level");
        // Speed tables are recognised only by a leading "Speed ", while tournaments match "|
        // Level" anywhere in the title.
        titleData.IsZoom = tableTitle.StartsWith("Speed ");
        titleData.IsLimit = tableTitle.Contains("FL Hold'em");
        titleData.IsOmaha = tableTitle.Contains(" Omaha ");
        titleData.IsHoldem = !titleData.IsOmaha;
        
        return titleData;
    }
}
