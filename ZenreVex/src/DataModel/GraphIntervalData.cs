namespace ZenreVex.DataModel
{
    using ZenreVex.Poker;
    using System;

    /// <summary>
    /// Contain won value for whole interval and intermediate values for single hands.
    /// Values in chips, not currency
    /// </summary>
    public class GraphIntervalData
    {
        /// <summary>
        /// Corresponds to date valid time
        /// </summary>
        public DateTime Date;

        /// <summary>
        /// Shows hands count in interval
        /// </summary>
        public int HandsCount { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected in interval
        /// </summary>
        public int AmountWon { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected minus went to sd hands in interval
        /// </summary>
        public int AmountWonWithoutSD { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected at sd in interval
        /// </summary>
        public int AmountWonOnSD { get; set; }

        /// <summary>
        /// Shows sum of all in EV
        /// </summary>
        public int AllInEv { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected in interval
        /// </summary>
        public int AmountWonInBB { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected minus went to sd hands in interval
        /// </summary>
        public int AmountWonWithoutSDInBB { get; set; }

        /// <summary>
        /// Shows sum of AmountCollected at sd in interval
        /// </summary>
        public int AmountWonOnSDInBB { get; set; }

        /// <summary>
        /// Shows sum of all in EV
        /// </summary>
        public int AllInEvInBB { get; set; }
    }
}
