/*
 * Parses a Winamax table title into a TableTitleData, taking the trimmed text before the first '/'
 * as the table name and pairing keywords with only the Omaha and tournament flags.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class TableTitleDataParserWinamax : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData res = new TableTitleData { TableTitle = tableTitle };

            new StringReader(tableTitle)
                .ReadUntil('/', x => res.TableName = x.Trim())
                .On("Omaha", x => res.IsOmaha = true)
                .On("Tournament", x => res.IsTourney = true);

            // IsHoldem is left unset here, unlike in the MPN and WPN helpers.
            return res;
        }
    }
}
