/*
 * Keeps one PlayerTournamentSummary per tournament id and folds rebuys, results and played hands
 * into it under a lock. Each update method looks the id up and either changes the stored summary
 * or inserts a new one seeded with the incoming values, so these calls can come in any order. Only
 * Summaries carries a ProtoMember, so the lock object is not serialized. Add merges another
 * collection into this one, and the read methods build new lists under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.DataModel{

    [ProtoContract]
    public class PlayerTournamentSummaries{
        
        [ProtoMember(1)]
        public Dictionary<int, PlayerTournamentSummary> Summaries;


        /// <summary>
        /// Guards every read and write of Summaries made by this class's methods.
        /// </summary>
        private readonly object m_root = new object();

        public PlayerTournamentSummaries()
        {
            Summaries = new Dictionary<int, PlayerTournamentSummary>();
        }
        
        public PlayerTournamentSummary GetSummary(int tournamentId){
            lock (m_root)
                return Summaries.GetValue(tournamentId);
        }

        public List<PlayerTournamentSummary> GetAllSummaries(){
            lock (m_root)
                return Summaries.Values.ToList();
        }

        public List<PlayerTournamentSummary> GetAllSummariesSorted() {
            lock (m_root)
                return Summaries.Values.OrderBy(x => x.DateStart).ToList();
        }


        public void IncrementRebuys(int tournamentId, int rebuysCount){
            lock (m_root){
                if (Summaries.TryGetValue(tournamentId, out var summary)){
                    summary.RebuysCount += (short)rebuysCount;
                    return;
                }
                Summaries.Add(tournamentId, new PlayerTournamentSummary{TournamentId = tournamentId, RebuysCount = (short) rebuysCount});
            }
        }

        /// <summary>
        /// For a stored entry, place 0 keeps the old place, and prize or bounty is skipped when
        /// IsAlmostZero holds; both amounts add into Prize. For example, Prize 10 with prize 5 and
        /// bounty 2 becomes 17. A new entry stores the place as given, even 0.
        /// </summary>
        public void UpdateSummary(int tournamentId, double prize, int place, double bounty){
            lock (m_root) {
                if (Summaries.TryGetValue(tournamentId, out var summary)){
                    if (place != 0)
                        summary.Place = place;
                    if (!prize.IsAlmostZero(1e-5))
                        summary.Prize += (float)prize;
                    if (!bounty.IsAlmostZero(1e-5))
                        summary.Prize += (float)bounty;
                    return;
                }
                Summaries.Add(tournamentId, new PlayerTournamentSummary{TournamentId = tournamentId, Place = place, Prize = (float)(prize + bounty)});
            }
        }

        public void UpdateHandsCountAndDates(Hand hand){
            lock (m_root){
                if (Summaries.TryGetValue(hand.TournamentInfo.TournamentId, out var summary)){
                    summary.HandsCount++;
                    // A default DateStart means no hand has been dated yet; without this check Min
                    // would keep DateTime.MinValue. DateEnd needs no such check, since any played
                    // date is later than the default.
                    summary.DateStart = summary.DateStart != default(DateTime)
                        ? DateTimeHelper.Min(summary.DateStart, hand.DatePlayed)
                        : hand.DatePlayed;
                    summary.DateEnd = DateTimeHelper.Max(summary.DateEnd, hand.DatePlayed);
                    return;
                }

                Summaries.Add(hand.TournamentInfo.TournamentId,
                    new PlayerTournamentSummary{
                        TournamentId = hand.TournamentInfo.TournamentId, HandsCount = 1,
                        DateStart = hand.DatePlayed, DateEnd = hand.DatePlayed
                    });
            }

        }

        public void Add(PlayerTournamentSummaries summaries) {
            lock (m_root) {
                foreach (var summary in summaries.Summaries.Values) {
                    // GetSummary takes m_root again; Monitor locks are reentrant, so this nested
                    // lock does not deadlock. When the id is absent, the incoming summary object
                    // itself is stored.
                    var handSummary = GetSummary(summary.TournamentId);
                    if (handSummary != null)
                        handSummary.Add(summary);
                    else 
                        Summaries.Add(summary.TournamentId, summary);
                }

            }
        }

    }

}
