/*
 * Sums winnings over poker hands for one report row, both in money or chips and in big blinds.
 * WinningsData starts empty or from a first hand. It grows through Add for each further hand, or
 * by merging another WinningsData with the same units, and exposes win rates per 100 hands.
 * WinningsReportRow pairs such a total with a title and the hands behind it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class WinningsData
    {
        public double AmountWon { get; set; }

        public double AllinEv { get; set; }

        public double AmountWonInBB { get; set; }

        public double AllInEvInBB { get; set; }

        public int HandsCount { get; set; }

        public AmountUnits AmountUnits { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WinningsData(bool isTourney)
        {
            // Tournament totals are in chips and cash totals are in the main currency's unit;
            // Add(WinningsData) compares these units before merging.
            AmountUnits = isTourney ? AmountUnits.Chip : ConfigCurrencies.I.MainCurrency.ToAmountUnits();
        }

        public WinningsData(ReportHandData reportHandData) : this(reportHandData.IsTourney)
        {
            Add(reportHandData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WinningsData Add(ReportHandData reportHandData)
        {
            if (reportHandData.IsTourney)
            {
                AmountWon += reportHandData.AmountWon;
                AllinEv += reportHandData.AmountWon + reportHandData.AllInEvDiff;
            }
            else
            {
                // Cash amounts are converted from the hand's own currency into the main currency
                // and divided by 100, while tournament amounts above are added unconverted.
                AmountWon += reportHandData.AmountWon.InMainCurrency(reportHandData.Currency) / 100.0;
                AllinEv += (reportHandData.AmountWon + reportHandData.AllInEvDiff).InMainCurrency(reportHandData.Currency) / 100.0;
            }


            // Big-blind totals use the raw amount for both kinds of game, and a zero BBAmount
            // makes them infinite or NaN.
            AmountWonInBB += (double)reportHandData.AmountWon / reportHandData.BBAmount;
            AllInEvInBB += (double)(reportHandData.AmountWon + reportHandData.AllInEvDiff) / reportHandData.BBAmount;
            HandsCount++;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WinningsData Add(WinningsData data)
        {
            // Merging sums every total, so it is refused when the two objects count in different
            // units.
            if(data.AmountUnits != AmountUnits)
            {
                throw new InvalidOperationException("Trying to combine WinningsData with different AmountUnits");
            }

            HandsCount += data.HandsCount;
            AmountWon += data.AmountWon;
            AllinEv += data.AllinEv;
            AmountWonInBB += data.AmountWonInBB;
            AllInEvInBB += data.AllInEvInBB;
            return this;
        }

        /// <summary>
        /// Big blinds won per 100 hands: 12.5 BB over 250 hands gives 12.5 * 100 / 250 = 5.0, and
        /// with no hands the result is 0 instead of a division by zero.
        /// </summary>
        public double WinRate => HandsCount > 0 ? (this.AmountWonInBB * 100 / this.HandsCount).Rounded(1) : 0;

        public double EvWinRate => HandsCount > 0 ? (AllInEvInBB * 100 / HandsCount).Rounded(1) : 0;
    }

    public class WinningsReportRow
    {
        public object Title { get; set; }

        public WinningsData WinningsData { get; set; }

        public List<ReportHandData> ReportHandDatas { get; set; }
    }
}
