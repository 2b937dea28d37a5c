/*
 * Serializable pairing of a Range with a color string, stored by protobuf as fields 1 and 2.
 */
using System;
using Range = ZenreVex.Common.Range;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [Serializable]
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range;

        [ProtoMember(2)]
        public string Color;
    }
}
