using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>Lines shown on the win graph and the unit of its amounts.</summary>
    [ProtoContract]
    public class WinGraphOptions
    {
        [ProtoMember(1, IsRequired = true)] public bool IsNetWonShown = true;
        [ProtoMember(2)] public bool IsWonWithoutSdShown;
        [ProtoMember(3)] public bool IsWonAtSdShown;
        [ProtoMember(4)] public bool IsAllinEvShown;
        [ProtoMember(5)] public AmountUnits AmountUnits;

        public bool IsAnyGraphShown() => IsNetWonShown || IsWonWithoutSdShown || IsWonAtSdShown || IsAllinEvShown;
    }

    [ProtoContract]
    public class ConfigWinGraphOptions : SingleFileObject<ConfigWinGraphOptions>
    {
        [ProtoMember(1)] public WinGraphOptions Options = new WinGraphOptions();
    }
}
