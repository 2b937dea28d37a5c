/*
 * Finds the logged-in PokerStars player name from window titles. It first tries the lobby dialog
 * title once. It then polls every window of the PokerStars process for up to
 * TimeoutToFindHeronameMs, and returns null if no title carries the login marker.
 */
using System;
using Common;
using ZenreVex.Common; 

namespace ZenreVex.Hud
{
    public class HeroNameProviderPS : IHeronameProvider
    {
        public static int TimeoutToFindHeronameMs = 3000;

        public string GetHeroname()
        {
            string heroname = GetHeronameFromLobbyTitle();
            if (!string.IsNullOrWhiteSpace(heroname))
            {
                return heroname;
            }
            int sleepTime = 100;
            // With the default 3000 ms and 100 ms sleeps, this makes 30 passes, about three
            // seconds of polling; a timeout below 100 gives zero passes.
            for (int i = 0; i < TimeoutToFindHeronameMs / sleepTime; i++)
            {
                foreach (var handle in WinApiHelper.GetWindowsByProcess("PokerStars"))
                {
                    string windowTitle = WinApiHelper.GetWindowTitle(handle);
                    // The marker here is "Logged In as " with a capital I, while the lobby check
                    // uses "Logged in as "; string.Contains compares case-sensitively, so each
                    // check matches only its own spelling.
                    if (windowTitle.Contains("Logged In as "))
                    {
                        heroname = windowTitle.FromFirstToEnd("Logged In as ").Trim();
                        break;
                    }
                }
                if (!string.IsNullOrWhiteSpace(heroname))
                {
                    return heroname;
                }
                System.Threading.Thread.Sleep(sleepTime);
            }
            return null;
        }

        public string GetHeronameFromLobbyTitle()
        {
            // Looks only for a dialog-class window (#32770) whose title contains "PokerStars
            // Lobby".
            string heroname = WinApiHelper.GetWindowTitle(WinApiHelper.FindTable(x => x.Contains("PokerStars Lobby"), "#32770"));

            if (heroname.Contains("Logged in as "))
            {
                return heroname.FromFirstToEnd("Logged in as ").Trim();
            }
            return null;
        }
    }
}
