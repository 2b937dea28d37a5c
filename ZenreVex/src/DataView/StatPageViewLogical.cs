/*
 * StatPageViewLogical uses a StatsPagePanel as its root view and adds child views to that panel's
 * Children. StatisticsViewData carries one player's stats, notes and current-hand data to stat
 * views, along with a regular-player flag that is computed lazily and cached.
 */
using ZenreVex.Common;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public class StatPageViewLogical : FrameworkElementLogical
    {
        public string Header;

        public override FrameworkElement GetRootView()
        {
            return new StatsPagePanel();
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as StatsPagePanel).Children.Add(child);
        }
    }

    /// <summary>
    /// skin page stats popup
    /// </summary>
    public class StatisticsViewData : ICloneable<StatisticsViewData>
    {
        /// <summary>
        /// player stats data
        /// </summary>
        public DataModel.PlayersStatisticsData Psd;
        /// <summary>
        /// When Psd is null, this yields the default NicknameRoom instead of throwing.
        /// </summary>
        public Poker.NicknameRoom Player => Psd?.Player ?? default(Poker.NicknameRoom);
        /// <summary>
        /// When Psd is null, this is null.
        /// </summary>
        public string Nickname => Psd?.Player.Nickname;
        public int HandsCount;
        public Model.GameTypeOption GameTypeOption;
        public DataModel.GameTypeStatData GameTypeStatData;
        /// <summary>
        /// player notes
        /// </summary>
        public List<Model.NoteGroup> NoteGroups;
        public ParseAndProcess.Hand CurrentHand;      // last player hand in current session
        public ParseAndProcess.PlayerInHand PlayerInHand;
        public DataModel.PlayerNotes PlayerNotes;
        public DataModel.StatData StatData;
        public HashSet<int> FilterIdsWithNotes;

        public bool IsReg => IsRegInternal();
        private bool? _isReg = null;

        public DataModel.PlayerDynamicDisplayData PlayerDynamicDisplayData;

        /// <summary>
        /// The flag is computed on first access and cached in _isReg. It uses PlayerInHand when
        /// that is set, otherwise an IRegHelper lookup. Later changes to the fields do not refresh
        /// the cached value.
        /// </summary>
        private bool IsRegInternal()
        {
            if (_isReg == null)
                _isReg = (PlayerInHand != null) ? PlayerInHand.IsReg : Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption);
            return _isReg.Value;
        }

        /// <summary>
        /// This is a shallow copy, so lists and data objects are shared with the original.
        /// PlayerInHand, FilterIdsWithNotes, PlayerDynamicDisplayData and the cached flag are not
        /// copied, so the clone's IsReg goes through IRegHelper.
        /// </summary>
        public StatisticsViewData Clone()
        {
            return new StatisticsViewData
            {
                Psd = Psd,
                HandsCount = HandsCount,
                GameTypeOption = GameTypeOption,
                GameTypeStatData = GameTypeStatData,
                NoteGroups = NoteGroups,
                CurrentHand = CurrentHand,
                PlayerNotes = PlayerNotes,
                StatData = StatData
            };
        }

        /// <summary>
        /// This sets StatData on this same instance and returns it for chaining, so callers apply
        /// it to a Clone to leave the original unchanged.
        /// </summary>
        public StatisticsViewData WithStatData(DataModel.StatData statData)
        {
            StatData = statData;
            return this;
        }
    }
}
