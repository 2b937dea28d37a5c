using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tournament facts gathered from hands while statistics are built, kept in the tournament_info table by id.
    /// </summary>
    public class TournamentInfoRepository
    {
        private readonly Dictionary<int, TournamentInfo> infos = new Dictionary<int, TournamentInfo>();
        private readonly HashSet<int> changed = new HashSet<int>();
        private Task loading = Task.CompletedTask;

        public bool IsLoading => !loading.IsCompleted;

        public void LoadAsync() => loading = Task.Run(Load);

        public Task WaitUntilLoadedAsync() => loading;

        public void Load()
        {
            lock (infos)
            {
                infos.Clear();
                changed.Clear();
                foreach (var info in "select data from tournament_info".ExecuteQuery(dr => ProtoHelper.Deserialize<TournamentInfo>((byte[])dr[0])))
                    infos[info.Id] = info;
            }
        }

        public TournamentInfo Get(int tournamentId)
        {
            lock (infos)
                return infos.TryGetValue(tournamentId, out var info) ? info : null;
        }

        /// <summary>
        /// Takes the tournament's settings from its first hand; every hand may settle the field size and whether it is an MTT.
        /// </summary>
        public void AddHand(Hand hand)
        {
            var hti = hand.TournamentInfo;
            lock (infos)
            {
                if (!infos.TryGetValue(hti.TournamentId, out var info))
                {
                    info = new TournamentInfo
                    {
                        Id = hti.TournamentId, BuyIn = (float)hti.BuyInWithRake, Rake = (float)hti.Rake, TableSize = hti.TableSize, SpeedType = hti.SpeedType,
                        HasBounty = hti.HasBounty, Currency = hti.Currency, IsDoubleOrNothing = hti.IsDoubleOrNothing, Room = hand.Room
                    };
                    infos.Add(info.Id, info);
                }

                var places = hand.Players.Where(x => x.TournamentInfo.LeftTournament).Select(x => x.TournamentInfo.Place).DefaultIfEmpty(0).Max();
                if (places > info.TotalPlayers)
                    info.TotalPlayers = places;
                info.DetectIsMtt(hand);
                changed.Add(info.Id);
            }
        }

        /// <summary>
        /// Writes the tournaments changed since the last save.
        /// </summary>
        public void Save()
        {
            List<TournamentInfo> toSave;
            lock (infos)
            {
                toSave = changed.Select(id => infos[id]).ToList();
                changed.Clear();
            }

            if (toSave.Count == 0)
                return;

            using var conn = ConnectionProvider.GetOpened();
            using var transaction = conn.BeginTransaction();
            foreach (var info in toSave)
            {
                using var command = new NpgsqlCommand("insert into tournament_info (tournament_id, data) values (@id, @data) on conflict (tournament_id) do update set data = excluded.data", conn, transaction);
                command.Parameters.AddWithValue("id", info.Id);
                command.Parameters.AddWithValue("data", ProtoHelper.SerializeToBytes(info));
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }

        public void Clear()
        {
            lock (infos)
            {
                infos.Clear();
                changed.Clear();
            }
        }
    }
}
