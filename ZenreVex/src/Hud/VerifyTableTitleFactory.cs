using ZenreVex.Database;
using ZenreVex.Common;
using Gurock.SmartInspect;
using ZenreVex.Properties;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>Factory for verify table title</summary>
    public class VerifyTableTitleFactory
    {
        /// <summary>Get table title parser for specified room</summary>
        /// <param name="room">Poker room</param>
        public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
        {
            // Only PokerStars titles are checked; every other room gets a verifier that accepts
            // any title.
            switch (room)
            {
                case Rooms.PokerStars:
                    return new VerifyTableTitlePs();

                default:
                    return new VerifyTableTitleAlwaysTrue();
            }
        }
    }
}
