/*
 * Protobuf-serialized named preflop range, stored as an array of flags.
 */
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;
        [ProtoMember(3)]
        public string Name;
    }
}
