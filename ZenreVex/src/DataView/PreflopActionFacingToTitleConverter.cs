/*
 * Declares no members; all its conversion behaviour comes from ObjectToConfigResourceConverter
 * specialised to Properties.Poker.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class PreflopActionFacingToTitleConverter : ObjectToConfigResourceConverter<Properties.Poker>
    {
        
    }
}
