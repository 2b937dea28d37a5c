/*
 * Protobuf-serialized alias that groups nickname and room pairs under one named entity, and serves
 * them as a player provider.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider, System.IEquatable<PlayerAlias>
    {
        [ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PlayerAlias other)
        {
            // Two aliases are equal when their Ids match, whatever their names or players.
            return other.Id == Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A single player shows only the name; otherwise the count is appended, e.g. three
            // players give "Name (3)" and none gives "Name (0)".
            return Players.Count == 1 ? Name : $"{Name} ({Players.Count})";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players;
        }
    }
}
