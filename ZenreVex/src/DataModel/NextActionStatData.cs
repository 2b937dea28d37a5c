/*
 * Holds case and opportunity counts for one next action, whose type and hero flag are both decoded
 * from Mask.
 */
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class NextActionStatData
    {
        [ProtoBuf.ProtoMember(1)]
        public byte Mask;

        [ProtoBuf.ProtoMember(2)]
        public int Cases;

        [ProtoBuf.ProtoMember(3)]
        public int Opps;

        public ActionTypes ActionType => (ActionTypes)BitHelper.GetBits(this.Mask, 3, 0);

        /// <summary>
        /// Any Mask value above 8 marks the action as the hero's.
        /// </summary>
        public bool IsHerosNextAction => this.Mask > 8;

        public void Increment(bool hitCase, bool hitOpp)
        {
            this.Cases += hitCase ? 1 : 0;
            this.Opps += hitOpp ? 1 : 0;
        }
    }
}
