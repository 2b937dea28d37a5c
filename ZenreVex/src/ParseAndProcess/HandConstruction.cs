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
        /// Takes the configured game type the hand fits (GetConfiguredGameTypeOption); Process needs one.
        /// </summary>
        public Hand(HandParseResult parseResult, bool isDynamic, bool isPartial)
        {
            Init(parseResult);
            ParseResult = parseResult;
            IsDynamic = isDynamic;
            IsPartial = isPartial;
            GameTypeOption = GetConfiguredGameTypeOption();
        }

        /// <summary>
        /// The most specific configured game type the hand fits (no other hit is a narrower one), the first of equals.
        /// </summary>
        public GameTypeOption GetConfiguredGameTypeOption()
        {
            var hits = ConfigGameTypes.I?.GameTypes?.Where(x => x.GameType.Hits(this)).ToList();
            return hits?.FirstOrDefault(x => !hits.Any(y => y.GameType.IsSubtypeOf(x.GameType) && !x.GameType.IsSubtypeOf(y.GameType)));
        }

        public static Hand FromHandHistory(StringBuilder hh, bool throwParsingError, List<string> strokes = null, IRegHelper iRegHelper = null, Rooms? room = null)
        {
            return throwParsingError
                ? FromHandHistoryOrThrow(hh, strokes, iRegHelper, room)
                : FromHandHistory(hh, strokes, iRegHelper, room);
        }
    }
}
