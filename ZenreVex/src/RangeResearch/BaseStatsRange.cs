/*
 * Holds five protobuf-serialized ranges that filter a player's base statistics, and tests stats
 * against them. Hits passes only when all five ranges accept their value, and IsDefault reports
 * whether the filter still has its wide starting values.
 */
using System.Linq;
using ProtoBuf;
using System;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class BaseStatsRange: global::Common.IHasIsDefault
    {
        [ProtoMember(1)]
        public Common.Range VpipRange = Common.Range.ZeroTo100;
        [ProtoMember(2)]
        public Common.Range PfrRange = Common.Range.ZeroTo100;
        [ProtoMember(3)]
        public Common.Range VpipPfrDifference = Common.Range.ZeroTo100;
        [ProtoMember(4)]
        public Common.Range LimpRange = Common.Range.ZeroTo100;
        [ProtoMember(5)]
        public Common.Range HandsRange = Common.Range.ZeroToInf;


        public bool Hits(ZenreVex.DataModel.BaseStats stats)
        {
            if (stats is null)
                throw new ArgumentNullException(nameof(stats));

            // The VPIP-PFR gap is computed on each call rather than stored: Vpip 30 and Pfr 22
            // give 8, which VpipPfrDifference must contain.
            return VpipRange.Contains(stats.Vpip) && PfrRange.Contains(stats.Pfr) && VpipPfrDifference.Contains(stats.Vpip - stats.Pfr)
                && LimpRange.Contains(stats.Limp) && HandsRange.Contains(stats.Hands);
        }

        public bool IsDefault()
        {
            // Each of the four percentage ranges counts as default when it passes Contains against
            // the 0 to 100 instance. The hands range must be exactly zero to infinity.
            return VpipRange.Contains(Common.Range.ZeroTo100Instance) && PfrRange.Contains(Common.Range.ZeroTo100Instance) && VpipPfrDifference.Contains(Common.Range.ZeroTo100Instance)
                && LimpRange.Contains(Common.Range.ZeroTo100Instance) && HandsRange.IsZeroToInf;
        }
    }
}
