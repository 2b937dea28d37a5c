/*
 * Holds one board deal parsed from a dynamic message: the game, its table handle, the street and
 * the cards newly dealt on it.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Poker;

using Common;

namespace ZenreVex.Hud
{
    public class DealMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
        public Streets Street;
        /// <summary>
        /// Starts empty and stays empty when the parser finds no usable card text, so a deal
        /// without cards has zero cards rather than null.
        /// </summary>
        public List<Card> NewBoardCards = new List<Card>();

        public override string ToString()
        {
            return $"Deal, {GameNumber}, {TableHwnd}, {Street}:{NewBoardCards?.AggregateToStr(x => x.ToString())}";
        }
    }

}
