/*
 * Keeps per-bet-sizing counters in an array of entries keyed by a small byte Id, searched
 * linearly. Increment records one observation in the entry for an id, creating it if needed,
 * AddData merges another set entry by entry, and Clone is AddData into an empty set. The array
 * starts null and grows by one slot per new id, so every reader treats null as empty.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class BetSizingDataSet : ICloneable<BetSizingDataSet>
    {
        [ProtoBuf.ProtoMember(1)]
        public CasesOppsNextData[] Datas;

        public BetSizingDataSet AddData(BetSizingDataSet data)
        {
            if (data.Datas != null)
            {
                // When this set is empty the incoming entries are cloned as they are, keeping any
                // duplicate Ids; otherwise each incoming entry merges into the entry with its Id
                // or is appended as a clone.
                if (this.Datas == null)
                    this.Datas = data.Datas.Select(x => x.Clone()).ToArray();
                else
                    foreach (CasesOppsNextData otherCasesOppsNextData in data.Datas)
                    {
                        CasesOppsNextData casesOppsNextData = this.Datas.FirstOrDefault(x => x.Id == otherCasesOppsNextData.Id);
                        if (casesOppsNextData == null)
                        {
                            // Resize leaves the new last slot null, so it is filled right away.
                            this.Resize(this.Datas.Length + 1);
                            this.Datas[this.Datas.Length - 1] = otherCasesOppsNextData.Clone();
                        }
                        else
                            casesOppsNextData.AddData(otherCasesOppsNextData);
                    }
            }
            
            
            return this;
        }

        public CasesOppsNextData GetOrCreateCaseOppNextData(int id)
        {
            // Ids above 31 are rejected; the id is then stored as a byte.
            if (id > 31)
                throw new ArgumentException("bet sizing id can't be > 31");
            if (this.Datas == null)
            {
                this.Datas = new[] { new CasesOppsNextData { Id = (byte)id } };
                return this.Datas[0];
            }
            CasesOppsNextData casesOppsNextData = this.Datas.FirstOrDefault(x => x.Id == id);
            if (casesOppsNextData != null)
                return casesOppsNextData;
            this.Resize(this.Datas.Length + 1);
            casesOppsNextData = new CasesOppsNextData {Id = (byte) id};
            this.Datas[this.Datas.Length - 1] = casesOppsNextData;
            return casesOppsNextData;
        }

        public CasesOpps GetCaseOpp(int id)
        {
            if (this.Datas == null)
                return default(CasesOpps);
            CasesOppsNextData casesOppsNextData = this.Datas.FirstOrDefault(x => x.Id == id);
            if (casesOppsNextData == null)
                return default(CasesOpps);
            return casesOppsNextData.CaseOpps;
        }

        /// <summary>
        /// Does nothing unless hitOpp is true. For example, hitCase true with actionProfit 2.5 adds
        /// 1 to Cases, 1 to Opps and 2.5 to ActionProfit; hitCase false adds only 1 to Opps.
        /// </summary>
        public void Increment(int id, bool hitCase, bool hitOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            if (!hitOpp)
                return;

            CasesOppsNextData caseOppNextData = this.GetOrCreateCaseOppNextData(id);
            caseOppNextData.CaseOpps.Cases += hitCase ? 1 : 0;
            caseOppNextData.CaseOpps.Opps += 1;
            if (hitCase)
                caseOppNextData.ActionProfit += actionProfit;
            if (hitCase)
            {
                // The action taken next counts as a case and an opportunity, and each analog type
                // as an opportunity only, skipping Raise when the next action says a raise was not
                // possible.
                if (hitedActionType != default(ActionTypes) && nextHerosAction != null)
                {
                    caseOppNextData.GetOrCreateNextAction().Increment(nextHerosAction.Type, true, true);
                    foreach (ActionTypes nextActionType in nextHerosAction.Type.GetAnalogActionTypes())
                    {
                        if (nextActionType == ActionTypes.Raise && !nextHerosAction.IsRaisePossible)
                            continue;
                        
                        caseOppNextData.GetOrCreateNextAction().Increment(nextActionType, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the existing references into a larger array; requires Datas to be non-null and
        /// newSize at least its length.
        /// </summary>
        private void Resize(int newSize)
        {
            CasesOppsNextData[] casesOppsNextDataArray = new CasesOppsNextData[newSize];
            for (int i = 0; i < this.Datas.Length; i++)
                casesOppsNextDataArray[i] = this.Datas[i];
            this.Datas = casesOppsNextDataArray;
        }

        public NextHerosActionsStatData GetNexHerosAction(int id)
        {
            if (this.Datas == null)
                return null;
            CasesOppsNextData casesOppsNextData = this.Datas.FirstOrDefault(x => x.Id == id);
            return casesOppsNextData?.NextHerosAction;
        }

        public StatValue GetStatValue(int betSizingOptionShortId)
        {
            CasesOpps caseOpp = this.GetCaseOpp(betSizingOptionShortId);
            return caseOpp.Cases.GetStatValue(caseOpp.Opps);
        }

        public CasesOppsNextData GetCaseOppNextData(int shortBetSizingId)
        {
            if (this.Datas == null)
                return null;
            return this.Datas.FirstOrDefault(x => x.Id == shortBetSizingId);
        }

        /// <summary>
        /// Merges this set into a new one, so entries are copies made by their own Clone, not
        /// shared.
        /// </summary>
        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet().AddData(this);
        }
    }
}
