using System.Linq;
using Common;
using Npgsql;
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
    /// The colour markers the user put on players, kept in the player_color_markers table; a null marker removes it.
    /// </summary>
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        public ColorMarker GetMarkerSetByUser(NicknameRoom player) =>
            "select marker from player_color_markers where room_id = @room and nickname = @nickname"
                .ExecuteQuery(dr => dr[0] is byte[] data ? ProtoHelper.Deserialize<ColorMarker>(data) : null, null, new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", player.Nickname)).FirstOrDefault();

        public PlayerColorMarker GetMarker(NicknameRoom player, GameTypeOption gameTypeOption)
        {
            var marker = GetMarkerSetByUser(player);
            return marker == null ? null : new PlayerColorMarker { Player = player, ColorMarker = marker };
        }

        public void SetMarker(NicknameRoom player, ColorMarker colorMarker)
        {
            var key = new[] { new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", player.Nickname) };
            if (colorMarker == null)
                "delete from player_color_markers where room_id = @room and nickname = @nickname".ExecuteNonQuery(key);
            else
                "insert into player_color_markers (room_id, nickname, marker) values (@room, @nickname, @marker) on conflict (room_id, nickname) do update set marker = excluded.marker"
                    .ExecuteNonQuery(key.Append(new NpgsqlParameter("marker", ProtoHelper.SerializeToBytes(colorMarker))).ToArray());
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new PlayerColorMarker { Player = player, ColorMarker = colorMarker });
        }
    }
}
