/*
 * Holds protobuf-serialized Cases and Opps counts for a StartDate to EndDate span, which AddData
 * merges in place and Clone copies, plus StatValue, a plain holder for a value, its display string
 * and its counts.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
	public class StatDataPeriodical : ICloneable<StatDataPeriodical>
	{
        [ProtoMember(1)]
		public ushort StartDate;
        [ProtoMember(2)]
        public ushort EndDate;

        [ProtoMember(3)]
        public ushort Cases;
        [ProtoMember(4)]
        public ushort Opps;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatDataPeriodical()
        {
        }

        /// <summary>
        /// Adds the argument's counts into this instance and returns this for chaining; the
        /// argument's dates are ignored, so the span stays this one's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatDataPeriodical AddData(StatDataPeriodical data)
        {
            Cases += data.Cases;
            Opps  += data.Opps;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatDataPeriodical Clone()
        {
            var ret = new StatDataPeriodical()
            {
                StartDate = this.StartDate,
                EndDate   = this.EndDate,
            };

            // Adding this onto a fresh zero-count object copies Cases and Opps into the clone.
            ret.AddData(this);

            return ret;
        }
    }

    public class StatValue
    {
        public string ValueString;

        public double? Value;

        public int Cases;

        public int Opps;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue()
        {

        }
    }
}
