/*
 * Holds a player, a badge id and a game type option, set by the constructor into public fields
 * that callers can still overwrite.
 */
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
   /// <summary>
   /// Payload for the badge activated and deactivated events.
   /// </summary>
   public class PlayersBadgeEventArgs
    {
        public NicknameRoom Player;
        public int BadgeId;
        public GameTypeOption GameTypeOption;

        /// <summary>
        /// Nothing is checked here, so a null player or any badge id is stored as given.
        /// </summary>
        public PlayersBadgeEventArgs(NicknameRoom player, int badgeId, GameTypeOption gameTypeOption)
        {
            Player = player;
            BadgeId = badgeId;
            GameTypeOption = gameTypeOption;
        }
    }
}
