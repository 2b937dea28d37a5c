/*
 * Shifts a hand's played time by a whole number of hours chosen per room, and caches each room's
 * shift in a static dictionary. A custom shift from ConfigRooms takes precedence over the default.
 * The cache is emptied whenever the ConfigRooms singleton-changed event fires, so new settings
 * apply on the next call. Every read, add and clear of the cache happens under a lock on the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.CompositeEvents;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class TimeShiftHelper
    {
        public static Dictionary<Rooms, int> _shiftsCache;

        static TimeShiftHelper()
        {
            _shiftsCache = new Dictionary<Rooms, int>();

            // The subscription sits in the static constructor, so it is registered exactly once,
            // before any shift is computed.
            global::Common.Workflow.EventAggregator
                .GetEvent<SingletonChanged<ConfigRooms>>()
                .Subscribe(x => ClearCache());
        }

        private static void ClearCache()
        {
            lock (_shiftsCache)
            {
                _shiftsCache.Clear();
            }
        }

        public static DateTime GetShifted(DateTime datePlayed, Rooms room)
        {
            lock (_shiftsCache)
            {
                int shift;

                if (!_shiftsCache.TryGetValue(room, out shift))
                {
                    shift = ConfigRooms.I.GetCustomTimeShiftHours(room) ?? GetDefaultTimeShift(room);
                    _shiftsCache.Add(room, shift);
                }

                return datePlayed.AddHours(shift);
            }
        }

        /// <summary>
        /// Two rooms use the machine's current UTC offset, rounded to whole hours, so an offset of
        /// +3:00 gives 3. Every other room gets 0.
        /// </summary>
        public static int GetDefaultTimeShift(Rooms room)
        {
            if (room == Rooms.PokerStars || room == Rooms.IPoker)
            {
                TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                return (int)offset.TotalHours.Rounded(0);
            }

            return 0;
        }
    }
}
