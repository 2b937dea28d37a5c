using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>Side tools that send live table messages.</summary>
    public enum SideSoftware
    {
        StarsHelper,
        SessionLord,
        PacificCaption,
        PartyCaption,
        IPokerTools,
        PacificCaption2,
        StarsCaption,
        WPNTools,
        MPNTools,
        FullTiltCaption
    }

    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal,
        /// <summary>A whole hand history (PartyPoker caption).</summary>
        HandHistory
    }

    public enum HandSources
    {
        AutoImport,
        Dynamic,
        Replayer
    }

    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }
        long GameNumber { get; set; }
        IntPtr TableHwnd { get; set; }
        string OriginalMessage { get; set; }
    }

    public interface IHeronameProvider
    {
        string GetHeroname();
    }

    public interface ITableTitleDataHelper
    {
        TableTitleData GetData(string tableTitle);
    }

    public interface IVerifyTableTitle
    {
        bool Verify(string tableTitle);
    }

    public interface IDynamicHandHelper
    {
        Hand OnReceived(string msg);
        string GetHandDynamicId(string msg);
    }

    /// <summary>
    /// The messages of one game received so far, in order, the first being its StartHand.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public List<IDynamicMessageData> Messages = new List<IDynamicMessageData>();
        public SideSoftware SideSoftware;
        public Rooms Room;
        public int IndexOverall;
        public int IndexOnTable;

        public IDynamicMessageData FirstMessage => Messages.FirstOrDefault();
        public long GameNumber => FirstMessage?.GameNumber ?? 0;
        public IntPtr TableHwnd => FirstMessage?.TableHwnd ?? IntPtr.Zero;
        public string IndexString => $"#{IndexOverall}/{IndexOnTable}";

        public override string ToString()
        {
            return $"{SideSoftware} {Room} {IndexString} game {GameNumber}, hwnd {TableHwnd}, {Messages.Count} messages";
        }
    }
}
