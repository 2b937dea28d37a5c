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
        public ColorMarker GetMarkerSetByUser(NicknameRoom player)
        {
            using var conn = ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand("select marker from player_color_markers where room_id = @room and nickname = @nickname", conn);
            command.Parameters.AddWithValue("room", (int)player.Room);
            command.Parameters.AddWithValue("nickname", player.Nickname);
            return command.ExecuteScalar() is byte[] data ? ProtoHelper.Deserialize<ColorMarker>(data) : null;
        }

        public PlayerColorMarker GetMarker(NicknameRoom player, GameTypeOption gameTypeOption)
        {
            var marker = GetMarkerSetByUser(player);
            return marker == null ? null : new PlayerColorMarker { Player = player, ColorMarker = marker };
        }

        public void SetMarker(NicknameRoom player, ColorMarker colorMarker)
        {
            using var conn = ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand(colorMarker == null
                ? "delete from player_color_markers where room_id = @room and nickname = @nickname"
                : "insert into player_color_markers (room_id, nickname, marker) values (@room, @nickname, @marker) on conflict (room_id, nickname) do update set marker = excluded.marker", conn);
            command.Parameters.AddWithValue("room", (int)player.Room);
            command.Parameters.AddWithValue("nickname", player.Nickname);
            if (colorMarker != null)
                command.Parameters.AddWithValue("marker", ProtoHelper.SerializeToBytes(colorMarker));
            command.ExecuteNonQuery();
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new PlayerColorMarker { Player = player, ColorMarker = colorMarker });
        }
    }
}
