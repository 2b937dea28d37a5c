using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess.Interfaces
{
    /// <summary>
    /// A parser for one room's hand-history format; each hand is given as text and its lines.
    /// </summary>
    public interface IHHParser
    {
        bool CanParse(StringBuilder hh, List<string> strokes);

        HandParseResult Parse(StringBuilder hh, List<string> strokes);

        HandLightParseResult LightParse(StringBuilder hh, List<string> strokes);

        IHHParser Clone();
    }
}
