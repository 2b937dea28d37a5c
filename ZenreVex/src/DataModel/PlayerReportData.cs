using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's per-hand report rows, cash and tournament hands apart.
    /// </summary>
    [ProtoContract]
    public class PlayerReportData
    {
        [ProtoMember(1)]
        public List<ReportHandData> CashDatas = new List<ReportHandData>();

        [ProtoMember(2)]
        public List<ReportHandData> TourneysDatas = new List<ReportHandData>();

        /// <summary>Taken by readers and writers of the two lists.</summary>
        public readonly object LockObject = new object();

        public void Add(ReportHandData data)
        {
            lock (LockObject)
                (data.IsTourney ? TourneysDatas : CashDatas).Add(data);
        }

        public void Add(PlayerReportData data)
        {
            AddCashData(data.CashDatas);
            AddTourneyData(data.TourneysDatas);
        }

        public void AddCashData(List<ReportHandData> datas)
        {
            lock (LockObject)
                CashDatas.AddRange(datas);
        }

        public void AddTourneyData(List<ReportHandData> datas)
        {
            lock (LockObject)
                TourneysDatas.AddRange(datas);
        }
    }

    [ProtoContract]
    public struct CasesOpps
    {
        [ProtoMember(1)]
        public int Cases;

        [ProtoMember(2)]
        public int Opps;
    }

    /// <summary>
    /// The text an item is sorted and searched by.
    /// </summary>
    public interface IGetCharacterticString
    {
        string GetCharString(object obj);
    }

    /// <summary>
    /// The text is the object's Name property, or its ToString when it has none.
    /// </summary>
    public partial class GetCharStrByName
    {
        public string GetCharString(object obj) => obj.GetType().GetProperty("Name")?.GetValue(obj)?.ToString() ?? obj.ToString();
    }
}
