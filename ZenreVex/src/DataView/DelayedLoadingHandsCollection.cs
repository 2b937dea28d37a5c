using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Holds an ordered list of hand ids and turns them into list items one at a time, each call to
    /// LoadNextHandAsync adding at most one hand.
    /// </summary>
    public class DelayedLoadingHandsCollection : ThreadSafeObservableCollection<HandInTabsData>
    {
        private readonly List<int> handsIds;
        private readonly IPlayersProvider players;
        private int loadedHandIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelayedLoadingHandsCollection(List<int> handsIds, IPlayersProvider players)
        {
            this.handsIds = handsIds;
            this.players = players;
        }

        public int LoadedHandIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return loadedHandIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                loadedHandIndex = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void LoadNextHandAsync()
        {
            // LoadedHandIndex starts at zero, so the hand at index 0 is never loaded here; with
            // three ids, only indexes 1 and 2 are fetched before this returns early.
            if (handsIds.Count <= LoadedHandIndex + 1)
                return;

            // The database read runs on a pool thread; the rest of the method resumes on the
            // caller's context after the await. The index advances before the await, so two calls
            // started before either finishes read different ids.
            int handId = handsIds[LoadedHandIndex + 1];
            LoadedHandIndex++;
            Hand hand = await Task.Factory.StartNew(() => HandsFromDatabaseProvider.GetHand(handId));

            NicknameRoom playerNick = players.GetPlayers().FirstOrDefault(x => hand.Room == x.Room && hand.GetPlayer(x.Nickname) != null);
            HandInTabsData item = new HandInTabsData(hand, playerNick.Nickname);

            Add(item);
        }
    }
}
