/*
 * Pairs a nickname with a room in a protobuf-serializable value type that can stand in as a
 * one-player provider, and adds extensions that build it and render it as text.
 */
namespace ZenreVex.Poker
{
    using ZenreVex.Common;

    using ProtoBuf;
    using System.Collections.Generic;

    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        [ProtoMember(1)]
        public string Nickname { get; set; }
        [ProtoMember(2)]
        public Rooms Room { get; set; }

        public override string ToString()
        {
            return this.Nickname + " (" + this.Room.ToAbbreviation() + ")";
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            yield return this;
        }
    }

    public static class NicknameRoomExtensions
    {
        /// <summary>
        /// Because the struct arrives by value, only the returned copy carries the new fields; the
        /// caller's variable is left unchanged.
        /// </summary>
        public static NicknameRoom Init(this NicknameRoom nickRoom, string nickname, Rooms room)
        {
            nickRoom.Nickname = nickname;
            nickRoom.Room = room;
            return nickRoom;
        }

        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
        {
            NicknameRoom nickRoom = default;
            nickRoom.Nickname = nickname;
            nickRoom.Room = room;

            return nickRoom;
        }

        public static string ToStr(this NicknameRoom nickRoom)
        {
            // Joins the room's integer value and the nickname with no separator, so room 3 with
            // "bob" gives "3bob".
            return (int) nickRoom.Room + nickRoom.Nickname;
        }
    }
}
