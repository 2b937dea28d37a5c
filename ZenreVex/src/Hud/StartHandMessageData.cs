/*
 * Describes the start of a hand: blinds, ante, table size, the hero's name when sent, and the
 * seated players, along with the shared message fields. The parser fills Players after
 * construction. ToString prints one header line followed by one line per player.
 */
using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Hud
{
    public class StartHandMessageData: IDynamicMessageData
    {
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public int TableSize;
        /// <summary>
        /// Stays null unless the side software is a caption source, the only case in which the
        /// parser reads a hero name.
        /// </summary>
        public string Heroname = null;
        public List<PlayerMessageData> Players = new List<PlayerMessageData>();

        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }

        public override string ToString()
        {
            return $"StartHand, {GameNumber}, {TableHwnd}, {BBAmount}/{SBAmount}{(Ante>0? " ante "+ Ante : null)}, {TableSize}max, {Heroname}\n{Players.AggregateToStr(x => x.ToString(), "\n")}";
        }
    }

}
