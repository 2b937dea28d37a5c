/*
 * Reads a player name at the current stroke position by skipping an optional '*' and then seven
 * more characters before matching a known nickname.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.ParseAndProcess;

public class WPNStrokesReader : StrokesReader
{
    public WPNStrokesReader(List<string> strokes, HandParseResult handParseResult) : base(strokes, handParseResult)
    {
    }

    public WPNStrokesReader(List<string> strokes) : base(strokes)
    {
    }

    public override PlayerParsedData ReadPlayer()
    {
        if (Current.Next('*'))
        {
            Current.Skip(1);
        }

        Current.Skip(7);

        // The first entry in PlayersSorted that Current.Next accepts wins, so list order decides
        // when more than one nickname would match.
        var result = PlayersSorted.FirstOrDefault(x => Current.Next(x.Nickname));

        if (result == null)
        {
            Current.ReturnOnStart();
        }

        return result;
    }
}
