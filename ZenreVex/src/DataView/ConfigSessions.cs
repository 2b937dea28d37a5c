using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// This serializable settings class keep settings of window that was before closure, so when we open this window
    /// next time it is opened exactly the same as it was in previous session. 
    /// </summary>
    [ProtoContract()]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        static ConfigSessions i;

        public static ConfigSessions I
        {
            [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
            get { return i ?? ( i = new ConfigSessions().Load() ); }
        }

        [ProtoMember( 1 )] public double LeftPanelWidth;

        /// <summary>
        /// Nullable so a missing stored player stays distinguishable from a default value.
        /// </summary>
        [ProtoMember( 2 )] public NicknameRoom? LastSelectedPlayer;
        [ProtoMember( 3 )] public int LastSelectedAliasId;
        [ProtoMember( 4 )] public ReportDateRange DateRange;
        [ProtoMember( 5 )] public bool IsTourniesSessionsSelected;
    }
}
