/*
 * Holds the summary figures shown with a winnings graph: start and end dates, time played, hand
 * count, hands per hour, net and EV net winnings, win rate in bb/100, average table count and
 * amount units. Each property only reads and writes its backing field, with no validation, no
 * derivation and no change notification. Whoever fills it must keep the figures consistent with
 * one another.
 */
using System;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class WinGraphSummary
    {
        /// <summary>
        /// Not checked against DateEnds, so an end earlier than the start is accepted.
        /// </summary>
        public DateTime DateStarts
        {
            get
            {
                return _dateStarts;
            }
            set
            {
                _dateStarts = value;
            }
        }

        public DateTime DateEnds
        {
            get
            {
                return _dateEnds;
            }
            set
            {
                _dateEnds = value;
            }
        }

        public TimeSpan TimePlayed
        {
            get
            {
                return _timePlayed;
            }
            set
            {
                _timePlayed = value;
            }
        }

        public int HandsCount
        {
            get
            {
                return _handsCount;
            }
            set
            {
                _handsCount = value;
            }
        }

        /// <summary>
        /// Nullable, so a missing rate can be told apart from a rate of zero.
        /// </summary>
        public int? HandsPerHour
        {
            get
            {
                return _handsPerHour;
            }
            set
            {
                _handsPerHour = value;
            }
        }

        public double NetWon
        {   
            get
            {
                return _netWon;
            }
            set
            {
                _netWon = value;
            }
        }

        public double EvNetWon
        {
            get
            {
                return _evNetWon;
            }
            set
            {
                _evNetWon = value;
            }
        }

        /// <summary>
        /// Stored as given and not computed from NetWon or HandsCount here, so it can disagree with
        /// them.
        /// </summary>
        public double WinRateBb100
        {
            get
            {
                return _winRateBb100;
            }
            set
            {
                _winRateBb100 = value;
            }
        }

        /// <summary>
        /// Nullable like HandsPerHour, leaving room for "no average" as distinct from zero.
        /// </summary>
        public double? TablesCountAverage
        {
            get
            {
                return _tablesCountAverage;
            }
            set
            {
                _tablesCountAverage = value;
            }
        }

        /// <summary>
        /// The value defaults to the enum's zero member until it is set.
        /// </summary>
        public AmountUnits AmountUnits
        {
            get
            {
                return _amountUnits;
            }
            set
            {
                _amountUnits = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default: dates at DateTime.MinValue, TimePlayed at zero,
        /// counts and amounts at 0, and the nullable values null.
        /// </summary>
        public WinGraphSummary()
        {

        }

        private DateTime _dateStarts;
        private DateTime _dateEnds;
        private TimeSpan _timePlayed;
        private int _handsCount;
        private int? _handsPerHour;
        private double _netWon;
        private double _evNetWon;
        private double _winRateBb100;
        private double? _tablesCountAverage;
        private AmountUnits _amountUnits;
    }
}
