/*
 * Accumulates counters for one board group: cases, opportunities, summed action profit and
 * optional next-action statistics. AddData adds another instance's counters into this one, and
 * Clone copies the id and then adds this instance into a fresh one.
 */
using System;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class BoardGroupStatData : ICloneable<BoardGroupStatData>
    {
        [ProtoBuf.ProtoMember(1)]
        public ushort BoardGroupId;

        [ProtoBuf.ProtoMember(2)]
        public int Cases;

        [ProtoBuf.ProtoMember(3)]
        public int Opportunites;

        [ProtoBuf.ProtoMember(4)]
        public NextHerosActionsStatData NextHerosActionsStatData;
        
        [ProtoBuf.ProtoMember(5)]
        public double ActionProfit;

        /// <summary>
        /// Mean profit per case; with zero Cases the double division yields NaN or infinity rather
        /// than throwing.
        /// </summary>
        public double ActionProfitAverage => this.ActionProfit / this.Cases;

        /// <summary>
        /// Creates the next-action data on first request, so callers always get a non-null object.
        /// </summary>
        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            if (this.NextHerosActionsStatData == null)
                this.NextHerosActionsStatData = new NextHerosActionsStatData();
            return this.NextHerosActionsStatData;
        }

        public StatValue StatValue => this.Cases.GetStatValue(this.Opportunites);

        /// <summary>
        /// The group id of data is neither compared nor copied; its counters are added whatever
        /// group it belongs to.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData data)
        {
            if (data.NextHerosActionsStatData != null)
            {
                if (this.NextHerosActionsStatData == null)
                    this.NextHerosActionsStatData = data.NextHerosActionsStatData.Clone();
                else
                    this.NextHerosActionsStatData.AddData(data.NextHerosActionsStatData);
            }
            this.Cases += data.Cases;
            this.Opportunites += data.Opportunites;
            this.ActionProfit += data.ActionProfit;
            return this;
        }

        public BoardGroupStatData Clone()
        {
            return new BoardGroupStatData()
            {
                BoardGroupId = this.BoardGroupId
            }.AddData(this);
        }
    }
}
