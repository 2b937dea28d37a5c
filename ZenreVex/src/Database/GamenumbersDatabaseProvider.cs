using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Game numbers of a room already stored, read for duplicate checks.
    /// </summary>
    public class GamenumbersDatabaseProvider
    {
        private NpgsqlCommand currentCommand;

        /// <summary>
        /// Stored numbers from <paramref name="from"/> to <paramref name="to"/>, and the largest stored number below that range.
        /// </summary>
        public List<long> GetGamenmbBetweenAndPrev(Rooms room, long from, long to)
        {
            var result = new List<long>();
            using var conn = ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand(@"select gamenumber from handhistory where room_id = @room and gamenumber between @from and @to
union all (select gamenumber from handhistory where room_id = @room and gamenumber < @from order by gamenumber desc limit 1)", conn);
            command.Parameters.AddWithValue("room", (short)room);
            command.Parameters.AddWithValue("from", from);
            command.Parameters.AddWithValue("to", to);
            currentCommand = command;
            try
            {
                using var dr = command.ExecuteReader();
                while (dr.Read())
                    result.Add(dr.GetInt64(0));
            }
            finally
            {
                currentCommand = null;
            }

            return result;
        }

        public void CancelCommand() => currentCommand?.Cancel();
    }

    /// <summary>
    /// Known game numbers of one room; MinValue is the smallest known one, and every stored number above it is known.
    /// </summary>
    public class HashNumbers
    {
        private readonly HashSet<long> numbers = new HashSet<long>();

        public long MinValue { get; private set; } = long.MaxValue;

        public bool Contains(long number) => numbers.Contains(number);

        public void Add(long number)
        {
            numbers.Add(number);
            if (number < MinValue)
                MinValue = number;
        }
    }
}
