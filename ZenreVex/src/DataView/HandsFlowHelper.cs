/*
 * Estimates playing time and average table count from hand timestamps. Both methods walk the input
 * in the given order, without sorting, and add up only gaps between consecutive hands shorter than
 * MinInactiveInterval, treating longer gaps as breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class HandsFlowHelper
    {
        #region Статические поля и константы

        /// <summary>
        /// Public, static and writable, so changing either value affects every later call.
        /// </summary>
        public static TimeSpan MinInactiveInterval = TimeSpan.FromSeconds(360);
        public static TimeSpan MaxHandInterval = TimeSpan.FromSeconds(240);

        #endregion //Статические поля и константы
        #region Статические методы

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetAveragePlayedTables(IEnumerable<ReportHandData> handGraphDatas, out TimeSpan timePlayed)
        {
            Dictionary<int,DateTime> Tables = new Dictionary<int, DateTime>();

            timePlayed = new TimeSpan();
            TimeSpan multipliedTimePlayed = new TimeSpan();

            DateTime? previousHandDate = null;
            
            foreach (var handGraphData in handGraphDatas)
            {
                Tables.AddOrSet(handGraphData.TableNameMask, handGraphData.Date);
                if (previousHandDate == null)
                    previousHandDate = handGraphData.Date;
                else
                {
                    var currentInterval = handGraphData.Date - previousHandDate.Value;
                    if (currentInterval < MinInactiveInterval)
                    {
                        timePlayed += currentInterval;
                        // Each counted gap is weighted by the number of tables whose stored date
                        // is within MaxHandInterval of this hand, at least 1: a 60 s gap with two
                        // such tables adds 60 s to timePlayed and 120 s here.
                        multipliedTimePlayed += currentInterval.Multiply(Math.Max(1, Tables.Values.Count(x => handGraphData.Date - x < MaxHandInterval)));
                    }
                    previousHandDate = handGraphData.Date;
                }
            }



            // Gaps of 60 s at two tables and 60 s at one give 180 / 120 = 1.5. With no counted
            // gaps both totals are zero and the double division yields NaN.
            return (double)multipliedTimePlayed.Ticks / timePlayed.Ticks;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TimeSpan GetTimePlayed(IEnumerable<DateTime> dates)
        {
            var timePlayed = new TimeSpan();
            DateTime? previousHandDate = null;
            foreach (var date in dates)
            {
                if (previousHandDate == null)
                    previousHandDate = date;
                else
                {
                    // Dates at 0, 60, 600 and 660 s give 60 + 60 = 120 s; the 540 s gap is a
                    // break. Fewer than two dates give zero.
                    var currentInterval = date - previousHandDate.Value;
                    if (currentInterval < MinInactiveInterval)
                    {
                        timePlayed += currentInterval;
                    }
                    previousHandDate = date;
                }
            }

            return timePlayed;
        }

        #endregion //Статические методы
    }
}
