/*
 * Walks a sequence of hand ids and loads one hand per step from the handhistory table, keeping
 * only the most recently loaded hand, so it suits a single forward pass. MoveNext advances the id
 * enumerator, queries the row and builds the Hand with Hand.FromDatabaseHh, and Current returns
 * whatever that last query produced.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

using Npgsql;

using System.Collections;
#endregion

namespace ZenreVex.Database
{
    /// <summary>
    /// Перечислитель руки
    /// Возвращает последнюю запрошенную руку
    /// Подходит для последовательного перечисления
    /// </summary>
    public class HandsFromDatabaseSequentialEnumerator : IEnumerator<Hand>
    {
        #region Fields

        IEnumerable<Int32> _handsIds;
        IEnumerator<Int32> _enumerator;
        Hand _currentHand;

        #endregion Fields

        #region Construction

        public HandsFromDatabaseSequentialEnumerator(IEnumerable<Int32> handsIds)
        {
            _enumerator = handsIds.GetEnumerator();
            _handsIds = handsIds;
        }

        #endregion Construction

        #region IEnumerator implementation

        public bool MoveNext()
        {
            bool success = false;

            // Keeps advancing until one query runs without throwing; a failing id is logged and
            // skipped, and false is returned only once the ids run out.
            while (!success && _enumerator.MoveNext())
            {
                Int32 dbHandId = _enumerator.Current;
                // Id zero is passed over without querying.
                if (dbHandId == 0)
                {
                    continue;
                }

                try
                {
                    // FirstOrDefault gives null when no row has this id, and that still counts as
                    // success, so Current can be null.
                    _currentHand = QueryExtensions.ExecuteQuery<Hand>(
                        "select hh_id, room_id,hh from handhistory WHERE hh_id = " + dbHandId,
                        (NpgsqlDataReader dr) => Hand.FromDatabaseHh(dr[0].ToInt(), (Rooms) dr[1].ToInt(), dr[2].ToString(), null)).FirstOrDefault();

                    success = true;
                }
                catch (Exception exc)
                {
                    LogSessions.Database.LogExceptionUnique("In HandsFromDatabaseSequentialEnumerator.MoveNext", exc);
                }
            }
            return success;
        }

        public void Reset()
        {
            // A fresh enumerator from the stored sequence restarts the ids; the previous hand
            // stays in Current until the next MoveNext.
            _enumerator = _handsIds.GetEnumerator();
            Dispose();
        }

        #endregion IEnumerator implementation

        #region IEnumerator<Hand> implementation

        public Hand Current
        {
            get { return _currentHand; }
        }

        Object IEnumerator.Current
        {
            get { return Current; }
        }

        public void Dispose()
        {
        }

        #endregion IEnumerator<Hand> implementation
    }
}
