/*
 * Lazily reads the hero name from the title of a lobby window found by title text and window
 * class, and caches the first non-null result.
 */
using System;
using Common;

namespace ZenreVex.Hud
{
    public class HeronameProviderFTP : IHeronameProvider
    {
        private string heroName;

        public string GetHeroname()
        {
            // A null result is not cached, so the lobby window is looked up again on every call
            // until a name is found.
            return (heroName = heroName ?? GetHeronameFromLobbyTitle());
        }

        public string GetHeronameFromLobbyTitle()
        {
            string lobbyTitle = WinApiHelper.GetWindowTitle(
                WinApiHelper.FindTable(x => x.Contains("Full Tilt"),
                    "Qt5QWindowIcon"));

            const string prefix = "Logged In As ";

            // Returns null when the title lacks the prefix.
            if (lobbyTitle.Contains(prefix))
                return lobbyTitle.FromFirstToEnd(prefix).Trim();
            return null;
        }
    }
}
