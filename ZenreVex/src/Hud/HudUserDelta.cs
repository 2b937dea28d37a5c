/*
 * Holds a user's HUD element offset, keyed by room, game type, table size, seat and element Guid.
 * It is matched against a HudDeltaParams lookup key through Hits. Replayer and live-game offsets
 * are matched together or kept apart, depending on the replayer synchronisation setting.
 */
using ZenreVex.Model;
using ZenreVex.Config;
using ZenreVex.Poker;
using System;
using System.Windows;

namespace ZenreVex.Hud
{
    public class HudUserDelta
    {

        public Rooms Room;
        public GameType GameType;
        public int TableSize;
        public int SeatNmb;
        public Point Delta;
        public Guid ElementGuid;
        public bool IsReplayer;

        /// <summary>
        /// Hits needs room, table size, game type, seat and element Guid all to match. When
        /// ConfigReplayer.I.SynscronizeHUDWithRealGame is on, only deltas with IsReplayer false
        /// hit, whatever pars.IsReplayer is. When it is off, IsReplayer must equal pars.IsReplayer.
        /// </summary>
        public bool Hits(HudDeltaParams pars)
        {
            bool result;
            if (Room == pars.Room && TableSize == pars.TableSize && GameType.Equals(pars.GameType))
            {
                if (SeatNmb == pars.SeatNmb && ElementGuid.Equals(pars.ElementGuid)) result = true; else result = false;
            }
            else result = false;
            if (ConfigReplayer.I.SynscronizeHUDWithRealGame)
            {
                return result && !IsReplayer;
            }
            else
            {
                if (result) return IsReplayer == pars.IsReplayer;
                return false;
            }
        }
    }
    /// <summary>
    /// Value-type lookup key with the same match fields as HudUserDelta, passed to Hits.
    /// </summary>
    public struct HudDeltaParams
    {
        public Rooms Room;
        public int TableSize;
        public GameType GameType;
        public int SeatNmb;
        public Guid ElementGuid;
        public bool IsReplayer;

        public HudDeltaParams(Rooms room, int tableSize, GameType gameType, int seatNmb, Guid elementGuid, bool isReplayer)
        {
            Room = room;
            TableSize = tableSize;
            GameType = gameType;
            SeatNmb = seatNmb;
            ElementGuid = elementGuid;
            IsReplayer = isReplayer;

        }
    }
}
