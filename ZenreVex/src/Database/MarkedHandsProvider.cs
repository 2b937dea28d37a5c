using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    public interface IMarkedHandsProvider
    {
        bool IsHandMarked(Hand hand);
        void Mark(Hand hand);
        void Unmark(Hand hand);
        List<Hand> GetMarkedHands();
    }

    /// <summary>
    /// Hands the user marked, kept by database id in the marked_hands table; Mark publishes HandMarked for a hand not yet marked, Unmark HandUnmarked.
    /// </summary>
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        private readonly HashSet<int> ids = new HashSet<int>();

        /// <summary>Reads the marked ids in the background, as the other repositories load.</summary>
        public MarkedHandsProvider Load()
        {
            Task.Run(() =>
            {
                var stored = "select hh_id from marked_hands".ExecuteQuery(x => x.GetInt32(0)).ToList();
                lock (ids)
                    ids.UnionWith(stored);
            });
            return this;
        }

        public bool IsHandMarked(Hand hand)
        {
            lock (ids)
                return ids.Contains(hand.IdInDatabase);
        }

        public void Mark(Hand hand)
        {
            var inserted = "insert into marked_hands (hh_id) values (@id) on conflict (hh_id) do nothing".ExecuteNonQuery(new NpgsqlParameter("id", hand.IdInDatabase));
            lock (ids)
                ids.Add(hand.IdInDatabase);
            if (inserted > 0)
                Workflow.EventAggregator.GetEvent<HandMarked>().Publish(hand);
        }

        public void Unmark(Hand hand)
        {
            "delete from marked_hands where hh_id = @id".ExecuteNonQuery(new NpgsqlParameter("id", hand.IdInDatabase));
            lock (ids)
                ids.Remove(hand.IdInDatabase);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Publish(hand);
        }

        /// <summary>The marked hands, last marked first.</summary>
        public List<Hand> GetMarkedHands()
        {
            return "select hh_id from marked_hands order by marked_at desc".ExecuteQuery(x => x.GetInt32(0)).ToList()
                .ToHandsFromDatabase(sort: true).ToList();
        }
    }
}
