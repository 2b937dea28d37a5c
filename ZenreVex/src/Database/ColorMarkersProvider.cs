using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public interface IColorMarkersProvider
    {
        ColorMarker GetMarkerSetByUser(NicknameRoom player);
        PlayerColorMarker GetMarker(NicknameRoom player, GameTypeOption gameTypeOption);
        void SetMarker(NicknameRoom player, ColorMarker colorMarker);
    }

    /// <summary>
    /// The colour markers the user put on players, one JSON file "nick,ROOM" per player under the PlayerColorMarker folder
    /// (where the 2.0 converter writes them too); a null marker removes it.
    /// </summary>
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        /// <summary>The player's marker file.</summary>
        public static string GetPath(NicknameRoom player) =>
            PathsProvider.GetAbsoluteDir<PlayerColorMarker>() + "\\" + FileHelper.ReplaceRestrictedCharsInFileName(player.Nickname) + "," + player.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>();

        public ColorMarker GetMarkerSetByUser(NicknameRoom player) =>
            new SaveLoadObjectJson().TryLoadObject<PlayerColorMarker>(GetPath(player))?.ColorMarker;

        /// <summary>
        /// The user's marker, else the configured marker whose IsReg is the game type's fish/reg answer for the player.
        /// </summary>
        public PlayerColorMarker GetMarker(NicknameRoom player, GameTypeOption gameTypeOption)
        {
            var marker = GetMarkerSetByUser(player);
            if (marker == null)
            {
                var isReg = Workflow.Get<IRegHelper>().IsReg(player.Nickname, player.Room, gameTypeOption);
                marker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.IsReg == isReg);
            }
            return marker == null ? null : new PlayerColorMarker { Player = player, ColorMarker = marker };
        }

        public void SetMarker(NicknameRoom player, ColorMarker colorMarker)
        {
            if (colorMarker == null)
                File.Delete(GetPath(player));
            else
                new SaveLoadObjectJson().SaveObject(GetPath(player), new PlayerColorMarker { Player = player, ColorMarker = colorMarker });
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new PlayerColorMarker { Player = player, ColorMarker = colorMarker });
        }
    }
}
