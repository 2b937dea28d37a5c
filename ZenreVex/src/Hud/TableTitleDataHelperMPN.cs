/*
 * Parses an MPN table title into a TableTitleData: a chain of On calls on the parser StringReader
 * pairs each keyword with a flag for cap, Omaha, fixed limit, pot limit, tournament or Blaze.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
    public class TableTitleDataHelperMPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            new StringReader(tableTitle)
                .On("Cap", r => res.IsCap = true)
                .On("Omaha", r => res.IsOmaha = true)
                .On("Fixed", r => res.IsLimit = true)
                .On("Pot Limit", r => res.IsPotLimit = true)
                .On("Table ", r => res.IsTourney = true)
                .On("Blaze", r => res.IsZoom = true);

            // Any title without Omaha counts as Hold'em.
            res.IsHoldem = !res.IsOmaha;

            // Tournament titles take the text after the last '-', while other titles take the text
            // between the last two dashes, so "A - B - C" yields "B".
            res.TableName = res.IsTourney
                ? tableTitle.FromLastToEnd("-").Trim()
                : new StringReader(tableTitle)
                    .SkipTo(tableTitle.LastIndexOf('-', tableTitle.LastIndexOf('-') - 1))
                    .Skip(1)
                    .ReadUntil('-').Trim();

            return res;
        }
    }
}
