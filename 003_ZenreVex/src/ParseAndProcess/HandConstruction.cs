using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// Takes the first configured game type the hand fits; Process needs one.
        /// </summary>
        public Hand(HandParseResult parseResult, bool isDynamic, bool isPartial)
        {
            Init(parseResult);
            ParseResult = parseResult;
            IsDynamic = isDynamic;
            IsPartial = isPartial;
            GameTypeOption = ConfigGameTypes.I?.GameTypes?.FirstOrDefault(x => x.GameType.Hits(this));
        }

        public static Hand FromHandHistory(StringBuilder hh, bool throwParsingError, List<string> strokes = null, IRegHelper iRegHelper = null, Rooms? room = null)
        {
            return throwParsingError
                ? FromHandHistoryOrThrow(hh, strokes, iRegHelper, room)
                : FromHandHistory(hh, strokes, iRegHelper, room);
        }
    }
}
