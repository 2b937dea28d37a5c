using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Base stats (vpip, pfr, limp) of every player, loaded from the players table once and kept up to date by the light import.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        public static PlayersBaseStatsRepository I => Workflow.Get<PlayersBaseStatsRepository>();

        private readonly Dictionary<NicknameRoom, Player> players = new Dictionary<NicknameRoom, Player>();
        private readonly InsertPlayersCash insertPlayers = new InsertPlayersCash();
        private readonly UpdatePlayersCash updatePlayers = new UpdatePlayersCash();
        private readonly ManualResetEventSlim loaded = new ManualResetEventSlim();

        public bool IsLoaded => loaded.IsSet;

        public event Action<int> AllBaseStatsLoadingCompleted = _ => { };

        public void Load()
        {
            int count;
            try
            {
                lock (players)
                {
                    players.Clear();
                    foreach (var player in "select room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands from players".ExecuteQuery(dr => new Player
                    {
                        Room = (Rooms)dr.GetInt32(0),
                        Nickname = dr.GetString(1),
                        BaseStats = new BaseStats { VpipCases = dr.GetInt32(2), PfrCases = dr.GetInt32(3), VpipOpps = dr.GetInt32(4), LimpCases = dr.GetInt32(5), LimpOpps = dr.GetInt32(6), Hands = dr.GetInt32(7) }
                    }))
                        players[player.NicknameRoom] = player;
                    count = players.Count;
                }
            }
            finally
            {
                // Set even when loading fails, so waiting importers do not hang.
                loaded.Set();
            }

            AllBaseStatsLoadingCompleted(count);
            Workflow.EventAggregator.GetEvent<PlayerBaseStatsLoaded>().Publish(count);
        }

        public void WaitLoadingPlayers() => loaded.Wait();

        /// <summary>
        /// Null for a player without stats.
        /// </summary>
        public BaseStats Get(string nickname, Rooms room)
        {
            lock (players)
                return players.TryGetValue(nickname.ToNicknameRoom(room), out var player) ? player.BaseStats : null;
        }

        /// <summary>
        /// Counts one hand of the player; the change reaches the database on FlushChanges.
        /// </summary>
        public void UpdateBaseStats(string nickname, Rooms room, bool didVpip, bool didPfr, bool hadVpipOpp, bool didLimp, bool hadLimpOpp)
        {
            lock (players)
            {
                var key = nickname.ToNicknameRoom(room);
                if (players.TryGetValue(key, out var player))
                    updatePlayers.Add(player);
                else
                {
                    player = new Player { Nickname = nickname, Room = room, BaseStats = new BaseStats() };
                    players.Add(key, player);
                    insertPlayers.Add(player);
                }

                var stats = player.BaseStats;
                stats.Hands++;
                if (didVpip) stats.VpipCases++;
                if (didPfr) stats.PfrCases++;
                if (hadVpipOpp) stats.VpipOpps++;
                if (didLimp) stats.LimpCases++;
                if (hadLimpOpp) stats.LimpOpps++;
            }
        }

        public void FlushChanges()
        {
            lock (players)
            {
                insertPlayers.Execute();
                updatePlayers.Execute();
            }
        }
    }
}
