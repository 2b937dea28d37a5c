/*
 * Picks the title verifier for a room. PokerStars gets the check for a logged-in marker and a
 * slash, and every other room gets a verifier that accepts all titles; each call returns a new
 * instance.
 */
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class VerifyTableTitleProvider
    {
        public static IVerifyTableTitle Get(Rooms room)
        {
            IVerifyTableTitle verifyTableTitle = null;

            if (room == Rooms.PokerStars)
                verifyTableTitle = new VerifyTableTitlePs();
            else
                verifyTableTitle = new VerifyTableTitleAlwaysTrue();

            return verifyTableTitle;
        }
    }
}
