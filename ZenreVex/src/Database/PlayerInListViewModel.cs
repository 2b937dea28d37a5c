/*
 * View model for one row of the players list. It carries a player's nickname, room, hands data,
 * base stats, notes flag and color marker, and decides whether the row passes the cash or
 * tournament filter. The constructor fills the fields directly and raises no change notifications.
 * Update later pushes fresh data through the property setters so that bound views refresh.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Database
{
    public class PlayerInListViewModel : ObservableObject
    {
        private string _nickname;
        /// <summary>
        /// Unlike HandsData, BaseStats, HasNotes and ColorMarker, the Nickname and Room setters
        /// raise no PropertyChanged.
        /// </summary>
        public string Nickname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nickname; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nickname = value; }
        }

        private Rooms _room;
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _room; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _room = value; }
        }

        private PlayerHandsData _handsData;
        public PlayerHandsData HandsData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _handsData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _handsData = value;
                RaisePropertyChanged("HandsData");
            }
        }

        private BaseStats _baseStats;
        public BaseStats BaseStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _baseStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _baseStats = value;
                RaisePropertyChanged("BaseStats");
            }
        }

        /// <summary>
        /// handsData must not be null, since its Player is read at once. ColorMarker is not set
        /// here and stays null until it is assigned.
        /// </summary>
        public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            _nickname = handsData.Player.Nickname;
            _room = handsData.Player.Room;
            _handsData = handsData;
            _baseStats = baseStats;
            _hasNotes = hasNotes;
        }

        private bool _hasNotes;
        public bool HasNotes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _hasNotes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _hasNotes = value;
                RaisePropertyChanged("HasNotes");
            }
        }

        ColorMarkerViewModel _colorMarker;
        public ColorMarkerViewModel ColorMarker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _colorMarker; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _colorMarker = value;
                RaisePropertyChanged("ColorMarker");
            }
        }

        /// <summary>
        /// A null handsData keeps the previous nickname and room but still sets HandsData to null.
        /// BaseStats and HasNotes are always assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            if (handsData != null)
            {
                Nickname = handsData.Player.Nickname;
                Room = handsData.Player.Room;
            }

            HandsData = handsData;
            BaseStats = baseStats;
            HasNotes = hasNotes;
        }

        /// <summary>
        /// Check whether statistics for this player pass the filter
        /// </summary>
        /// <returns>True when the player passed given filter, false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsFilter(PlayersCashFilter filter)
        {
            // A null filter passes every player. Otherwise every range must contain its value, and
            // the checks stop at the first failure. A missing summary or missing base stats counts
            // as 0, so a player with no BaseStats passes only if both the Vpip and Pfr ranges
            // include 0. HandsData itself is read without a null check and must be set. Apart from
            // Vpip and Pfr, only cash data is tested.
            return (filter == null ||
                    (filter.HandsRange.Contains(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0) &&
                    filter.VpipRange.Contains(BaseStats?.Vpip ?? 0) &&
                    filter.PfrRange.Contains(BaseStats?.Pfr ?? 0) &&
                    filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0) &&
                    filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0) &&
                    filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0) &&
                    filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0) &&
                    filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsFilter(PlayersTournametnsFilter filter)
        {
            // Follows the same rules as the cash overload, but hands, winnings, ROI and completed
            // tournament count come from the tournament data. For example, a player with no
            // summary is tested with 0 tournaments.
            return (filter == null ||
                    (filter.HandsRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0) &&
                    filter.VpipRange.Contains(BaseStats?.Vpip ?? 0) &&
                    filter.PfrRange.Contains(BaseStats?.Pfr ?? 0) &&
                    filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0) &&
                    filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.Roi ?? 0) &&
                    filter.TournamentsCountRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0)));
        }
    }
}
