/*
 * Holds one player's winnings summary and merges such records into one by summing their cash and
 * tournament win data.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Database
{
    public class PlayerHandsData
    {
        private NicknameRoom _player;
        public NicknameRoom Player
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _player; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _player = value; }
        }

        /// <summary>
        /// The merge branch reads data.WinningsSummary, so data and its summary must not be null
        /// there. Returning this allows chained calls such as total.Add(a).Add(b).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerHandsData Add(PlayerHandsData data)
        {
            // When this object has no summary yet it takes a copy of the other's, so later merges
            // leave the other's own totals as they are.
            if (WinningsSummary == null)
                WinningsSummary = data.WinningsSummary.CloneByProto();
            else
            {
                WinningsSummary.CashWinData.Add(data.WinningsSummary.CashWinData);
                WinningsSummary.TournamentsWinData.Add(data.WinningsSummary.TournamentsWinData);
            }
            
            return this;
        }

        public int HandsCount
        {
            // WinningsSummary must be set; for example, 120 cash hands and 30 tournament hands
            // give 150.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return WinningsSummary.CashWinData.HandsCount + WinningsSummary.TournamentsWinData.HandsCount; }
        }

        private PlayerWinningsSummary _winSummary;
        public PlayerWinningsSummary WinningsSummary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _winSummary; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _winSummary = value; }
        }
    }
}
