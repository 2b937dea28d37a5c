/*
 * Decides whether a player counts as a regular and caches each answer per nickname and room. A
 * color marker set for the player decides first. Without one, the player's base stats are judged
 * by the game type option's fish/reg rule, and a player with no stats is not a regular. Events
 * keep the cache current: a marker change or an auto-imported hand evicts the affected players,
 * while a game type config change clears the whole cache.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Database
{
    public class RegHelper : IRegHelper
    {
        private PlayersBaseStatsRepository _pbsr;
        private IColorMarkersProvider _colorMarkersProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IColorMarkersProvider GetColorMarkersProvider()
        {
            return _colorMarkersProvider ?? (_colorMarkersProvider = Workflow.Get<IColorMarkersProvider>());
        }

        #region reg cache
        /// <summary>
        /// Every read and write of _cache goes through a lock on _lockObject.
        /// </summary>
        public Dictionary<NicknameRoom, bool> _cache;
        public object _lockObject;
        #endregion

        public RegHelper()
        {
            _cache = new Dictionary<NicknameRoom, bool>();
            _lockObject = new object();
            _pbsr = Workflow.Get<PlayersBaseStatsRepository>();
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(x => RemoveFromCache(x.Player), true);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(ClearCache, true);
            // Imported hands change the base stats: a manual import computes every answer again, an auto-imported hand those of its players.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(_ => ClearCache(null), true);
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(hand => hand.Players.ForEach(x => RemoveFromCache(x.Nickname.ToNicknameRoom(hand.Room))), true);
        }

        /// <summary>
        /// The cache key holds no game type option, so the first answer for a player is returned
        /// for any option until that entry is evicted or the cache is cleared. The lock is held
        /// while waiting for players to load, so other callers block until loading ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            lock (_lockObject)
            {
                var nicknameRoom = nickname.ToNicknameRoom(room);
                if (_cache.TryGetValue(nicknameRoom, out bool value))
                {
                    return value;
                }

                var cm = GetColorMarkersProvider().GetMarkerSetByUser(nickname.ToNicknameRoom(room));
                if (cm != null)
                {
                    value = cm.IsReg;
                }
                else
                {
                    _pbsr.WaitLoadingPlayers();
                    var pbs = _pbsr.Get(nickname, room);
                    value = pbs != null ? gameTypeOption.FishRegOption.IsReg(pbs) : false;
                }

                // Add cannot meet a duplicate key, because the lookup and the insert happen under
                // the same lock.
                _cache.Add(nicknameRoom, value);

                return value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveFromCache(NicknameRoom player)
        {
            lock (_lockObject)
            {
                _cache.RemoveIfExists(player);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearCache(ConfigGameTypes obj)
        {
            lock (_lockObject)
            {
                _cache.Clear();
            }
        }
    }
}
