/*
 * BaseStats turns raw case and opportunity counters into percentages. CasesOppsNextData is a
 * protobuf-serialized counter for one Id, holding case and opp counts, summed action profit and
 * optional next-action stats. It merges another instance into itself through AddData, and Clone is
 * built on AddData.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    public class BaseStats
    {
        public int Hands;
        public int VpipCases;
        public int PfrCases;
        public int VpipOpps;
        public int LimpCases;
        public int LimpOpps;

        public double Vpip
        {
            get
            {
                if (VpipCases <= 0)
                    return 0;

                // Returns 0 when there are no cases, so zero opps with zero cases never divides.
                // For example, 25 cases over 100 opps gives 25.0.
                return VpipCases * 100.0 / VpipOpps;
            }
        }

        public double Pfr
        {
            get
            {
                if (PfrCases <= 0)
                    return 0;
                // Pfr is also divided by VpipOpps: 10 PfrCases over 100 VpipOpps gives 10.0.
                return PfrCases * 100.0 / VpipOpps;
            }
        }

        public double Limp
        {
            get
            {
                if (LimpCases <= 0)
                    return 0;
                return LimpCases * 100.0 / LimpOpps;
            }
        }
    }

   

    [ProtoContract]
    public class CasesOppsNextData : ICloneable<CasesOppsNextData>
    {
        [ProtoMember( 1 )]
        public byte Id;

        [ProtoMember( 2 )]
        public CasesOpps CaseOpps;

        /// <summary>
        /// Next action stats
        /// </summary>
        [ProtoMember( 3 )]
        public NextHerosActionsStatData NextHerosAction;

        [ProtoMember( 4 )]
        public double ActionProfit;

        /// <summary>
        /// Profit per case: 50 over 20 cases gives 2.5. With 0 cases, the double division yields
        /// infinity or NaN rather than throwing.
        /// </summary>
        public double ActionProfitAverage => ActionProfit / CaseOpps.Cases;

        /// <summary>
        /// Creates the next-action stats lazily, on first request.
        /// </summary>
        public NextHerosActionsStatData GetOrCreateNextAction()
        {
            if ( NextHerosAction == null )
                NextHerosAction = new NextHerosActionsStatData();
            return NextHerosAction;
        }

        /// <summary>
        /// Adds the counters in place and returns this, so calls can chain. When this instance has
        /// no next-action stats, the incoming ones are cloned rather than referenced, so the two
        /// instances don't share that object.
        /// </summary>
        public CasesOppsNextData AddData( CasesOppsNextData data )
        {
            if ( data.NextHerosAction != null )
            {
                if ( NextHerosAction == null )
                    NextHerosAction = data.NextHerosAction.Clone();
                else
                    NextHerosAction.AddData( data.NextHerosAction );
            }

            ActionProfit += data.ActionProfit;
            CaseOpps.Cases += data.CaseOpps.Cases;
            CaseOpps.Opps += data.CaseOpps.Opps;

            return this;
        }

        public CasesOppsNextData Clone()
        {
            // Copies by starting from an empty instance with the same Id and adding this one's
            // data to it.
            return new CasesOppsNextData { Id = Id }.AddData( this );
        }
    }
}
