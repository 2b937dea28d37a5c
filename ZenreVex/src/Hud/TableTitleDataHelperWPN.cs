/*
 * Parses a WPN table title into a TableTitleData, taking the trimmed text before the first '-' as
 * the table name and pairing keywords with the cap, Omaha, fixed limit, pot limit and tournament
 * flags; unlike the MPN helper, it sets no Blaze flag.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class TableTitleDataHelperWPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            new StringReader(tableTitle)
                .ReadUntil('-', x => res.TableName = x.Trim())
                .On("Cap", r => res.IsCap = true)
                .On("Omaha", r => res.IsOmaha = true)
                .On("Fixed", r => res.IsLimit = true)
                .On("Pot Limit", r => res.IsPotLimit = true)
                .On("Table ", r => res.IsTourney = true);

            // Any title without Omaha counts as Hold'em.
            res.IsHoldem = !res.IsOmaha;

            return res;
        }
    }
}
