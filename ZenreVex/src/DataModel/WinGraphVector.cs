/*
 * Accumulates winnings for graph points in a value struct that keeps every total both in
 * main-currency amounts and in big blinds. Hands are folded in one at a time by the
 * vector-plus-hand-data operator, which puts each hand's win into either the showdown bucket or
 * the non-showdown bucket. Whole vectors combine by addition and by subtraction, and subtraction
 * rescales the hand count by the period that remains. The unit methods choose the chip, big-blind
 * or converted currency value, and MaxAmount and MinAmount give the extremes over the series the
 * options show, for scaling the chart.
 */
namespace ZenreVex.DataModel
{
    using System;
    using ZenreVex.DataView;
    using ZenreVex.Config;
    using ZenreVex.Common;
    using global::Common;
    using Poker;

    /// <summary>
    /// Stores the winning data for the graph
    /// </summary>
    public struct WinGraphVector : IEquatable<WinGraphVector>
    {
        /// <summary>
        /// Period that considered in the vector
        /// </summary>
        public TimeSpan Period;

        /// <summary>
        /// Hands count in Period
        /// </summary>
        public int HandsCount;

        /// <summary>
        /// Amount won
        /// </summary>
        public double AmountWon;

        /// <summary>
        /// Amount won in sd
        /// </summary>
        public double AmountWonAtSD;

        /// <summary>
        /// Amount won without sd
        /// </summary>
        public double AmountWonWithoutSD;

        /// <summary>
        /// Expected won if all in card will play before flop
        /// </summary>
        public double AllinEV;

        /// <summary>
        /// Amount won in big blinds
        /// </summary>
        public double AmountWonInBB;

        /// <summary>
        /// Amount won in sd in big blinds
        /// </summary>
        public double AmountWonAtSDInBB;

        /// <summary>
        /// Amount won without sd in big blinds
        /// </summary>
        public double AmountWonWithoutSDInBB;

        /// <summary>
        /// All in EV in big blinds
        /// </summary>
        public double AllinEVInBB;

        /// <summary>
        /// Time Played amount
        /// </summary>
        public TimeSpan TimePlayed;

        /// <summary>
        /// Formats only the hand count and the amount won, for example "40; 125.5;".
        /// </summary>
        public override string ToString()
        {
            return $"{HandsCount}; {AmountWon};";
        }

        public static WinGraphVector operator +(WinGraphVector vector, ReportHandData data)
        {
            // amountWon is converted to the main currency by InMainCurrency, while amountWonInBB
            // divides the raw amount by the hand's big blind, so the big-blind figures do not
            // depend on currency. For example, 300 won at a 50 big blind gives 6. A zero BBAmount
            // gives an infinite or NaN result through double division.
            double amountWon, amountWonInBB;
            amountWon = data.AmountWon.InMainCurrency(data.Currency);
            amountWonInBB = (double)data.AmountWon / data.BBAmount;
            // A new vector is built instead of changing the argument, and Period and TimePlayed
            // are not copied, so both stay zero in the result.
            WinGraphVector newVecor = new WinGraphVector();
            newVecor.HandsCount = vector.HandsCount + 1;
            newVecor.AmountWon = vector.AmountWon + amountWon;
            newVecor.AmountWonAtSD = vector.AmountWonAtSD;
            newVecor.AmountWonAtSDInBB = vector.AmountWonAtSDInBB;
            newVecor.AmountWonWithoutSD = vector.AmountWonWithoutSD;
            newVecor.AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB;
            // Each hand goes to exactly one bucket, so while vectors are built only this way, the
            // at-SD and without-SD totals add up to AmountWon.
            if (data.WentToSd)
            {
                newVecor.AmountWonAtSD += amountWon;
                newVecor.AmountWonAtSDInBB += amountWonInBB;
            }
            else
            {
                newVecor.AmountWonWithoutSD += amountWon;
                newVecor.AmountWonWithoutSDInBB += amountWonInBB;
            }
            newVecor.AmountWonInBB = vector.AmountWonInBB + amountWonInBB;

            // The all-in EV line is the actual win plus the EV difference. For example, a hand
            // that won 100 with an AllInEvDiff of -30 adds 70 to AllinEV, and the big-blind line
            // gets the same sum divided by BBAmount.
            double allinEVBB = (double)data.AllInEvDiff / data.BBAmount;
            newVecor.AllinEV = vector.AllinEV + amountWon + data.AllInEvDiff.InMainCurrency(data.Currency);
            newVecor.AllinEVInBB = vector.AllinEVInBB + amountWonInBB + allinEVBB;

            return newVecor;
        }

        public static WinGraphVector operator +(WinGraphVector vector1, WinGraphVector vector2)
        {
            // Adds the two vectors field by field, Period and TimePlayed included.
            WinGraphVector newVector = new WinGraphVector();
            newVector.Period = vector1.Period + vector2.Period;
            newVector.HandsCount = vector1.HandsCount + vector2.HandsCount;
            newVector.AmountWon = vector1.AmountWon + vector2.AmountWon;
            newVector.AmountWonAtSD = vector1.AmountWonAtSD + vector2.AmountWonAtSD;
            newVector.AmountWonWithoutSD = vector1.AmountWonWithoutSD + vector2.AmountWonWithoutSD;

            newVector.AllinEV = vector1.AllinEV + vector2.AllinEV;

            newVector.AmountWonInBB = vector1.AmountWonInBB + vector2.AmountWonInBB;
            newVector.AmountWonAtSDInBB = vector1.AmountWonAtSDInBB + vector2.AmountWonAtSDInBB;
            newVector.AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB + vector2.AmountWonWithoutSDInBB;
            newVector.AllinEVInBB = vector1.AllinEVInBB + vector2.AllinEVInBB;
            newVector.TimePlayed = vector1.TimePlayed + vector2.TimePlayed;

            return newVector;
        }

        public static WinGraphVector operator -(WinGraphVector vector1, WinGraphVector vector2)
        {
            // The check runs before any arithmetic, so a longer vector2 period throws instead of
            // producing a negative Period.
            if (vector1.Period < vector2.Period)
                throw new InvalidOperationException($"{nameof(WinGraphVector)} can't has negative {nameof(Period)}");
            // With a period, HandsCount is not subtracted directly. It is scaled by the share of
            // vector1's period that remains. For example, with a 10h period, 40 hands, and 4h
            // removed, the result is round(40 * 0.6) = 24. A single hand is kept as 1.
            double periodFactor = (vector1.Period - vector2.Period).Divide(vector1.Period);
            // The cases are tried in order. A single hand stays 1 even with a zero period, and a
            // zero vector1 period falls back to plain subtraction. Only otherwise is periodFactor
            // used, so its division by a zero period never reaches the result.
            int handsCount = vector1.HandsCount == 1 ? 1
                : vector1.Period == TimeSpan.Zero ? vector1.HandsCount - vector2.HandsCount
                : (int)Math.Round(vector1.HandsCount * periodFactor);

            WinGraphVector newVector = new WinGraphVector();
            newVector.Period = vector1.Period - vector2.Period;
            newVector.HandsCount = handsCount;
            // Amounts are subtracted directly with no period scaling, unlike HandsCount.
            newVector.AmountWon = vector1.AmountWon - vector2.AmountWon;
            newVector.AmountWonAtSD = vector1.AmountWonAtSD - vector2.AmountWonAtSD;
            newVector.AmountWonWithoutSD = vector1.AmountWonWithoutSD - vector2.AmountWonWithoutSD;
            newVector.AllinEV = vector1.AllinEV - vector2.AllinEV;
            
            newVector.AmountWonInBB = vector1.AmountWonInBB - vector2.AmountWonInBB;
            newVector.AmountWonAtSDInBB = vector1.AmountWonAtSDInBB - vector2.AmountWonAtSDInBB;
            newVector.AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB - vector2.AmountWonWithoutSDInBB;
            newVector.AllinEVInBB = vector1.AllinEVInBB - vector2.AllinEVInBB;
            // TimePlayed has no guard like the one on Period, so it can come out negative.
            newVector.TimePlayed = vector1.TimePlayed - vector2.TimePlayed;

            return newVector;
        }

        public bool Equals(WinGraphVector other)
        {
            // All eleven fields are compared with exact equality, doubles included, so totals
            // reached by adding hands in a different order can differ in the last bits and compare
            // unequal.
            if (Period.Equals(other.Period)
                && AmountWon == other.AmountWon
                && AmountWonAtSD == other.AmountWonAtSD
                && AmountWonWithoutSD == other.AmountWonWithoutSD
                && AllinEV == other.AllinEV
                && AmountWonInBB == other.AmountWonInBB
                && AmountWonAtSDInBB == other.AmountWonAtSDInBB
                && AmountWonWithoutSDInBB == other.AmountWonWithoutSDInBB
                && AllinEVInBB == other.AllinEVInBB
                && HandsCount == other.HandsCount
                && TimePlayed.Equals(other.TimePlayed))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Value shown at the chart
        /// </summary>
        /// <param name="units">Shown units</param>
        public double AmountWonInUnits(AmountUnits units)
        {
            // Chip returns the stored main-currency total unchanged and BigBlind returns the
            // big-blind total. Any other unit converts from the configured main currency to that
            // unit's currency.
            if (units == AmountUnits.Chip)
                return AmountWon;
            if (units == AmountUnits.BigBlind)
                return AmountWonInBB;
            return AmountWon.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrency());
        }

        public double AllInEvInUnits(AmountUnits units)
        {
            // Makes the same three-way choice as AmountWonInUnits, for the all-in EV line.
            if (units == AmountUnits.Chip)
                return AllinEV;
            if (units == AmountUnits.BigBlind)
                return AllinEVInBB;
            return AllinEV.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrency());
        }

        public static double ToUnits(double value, AmountUnits units)
        {
            // The value is taken to be in the main currency. There is no big-blind branch, so
            // BigBlind falls through to the conversion through units.ToCurrency().
            if (units == AmountUnits.Chip)
                return value;
            return value.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrency());
        }

        /// <summary>
        /// Returns max of all views in specified units
        /// </summary>
        /// <param name="options"></param>
        public double MaxAmount(WinGraphOptions options)
        {
            // Here both BigBlind and Chip read the big-blind fields, unlike AmountWonInUnits,
            // where Chip returns AmountWon. A hidden series contributes double.MinValue so it
            // cannot exceed a shown one, and with no series shown the result is double.MinValue.
            if (options.AmountUnits == AmountUnits.BigBlind || options.AmountUnits == AmountUnits.Chip)
            {
                return ComparisonHelper.Max(
                    options.IsNetWonShown ? AmountWonInBB : double.MinValue,
                    options.IsWonAtSdShown ? AmountWonAtSDInBB : double.MinValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MinValue,
                    options.IsAllinEvShown ? AllinEVInBB : double.MinValue);
            }

            // For currency units the maximum is taken over the main-currency totals and then
            // converted once.
            return ComparisonHelper.Max(
                    options.IsNetWonShown ? AmountWon : double.MinValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MinValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MinValue,
                    options.IsAllinEvShown ? AllinEV : double.MinValue)
                .ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrency());
        }

        /// <summary>
        /// Returns min value of all views in specified units
        /// </summary>
        /// <param name="options"></param>
        public double MinAmount(WinGraphOptions options)
        {
            // Mirrors MaxAmount: BigBlind and Chip read the big-blind fields, and hidden series
            // contribute double.MaxValue so they never become the minimum.
            if (options.AmountUnits == AmountUnits.BigBlind || options.AmountUnits == AmountUnits.Chip)
            {
                return ComparisonHelper.Min(
                    options.IsNetWonShown ? AmountWonInBB : double.MaxValue,
                    options.IsWonAtSdShown ? AmountWonAtSDInBB : double.MaxValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MaxValue,
                    options.IsAllinEvShown ? AllinEVInBB : double.MaxValue);
            }

            // The minimum is taken in the main currency and converted afterwards.
            return ComparisonHelper.Min(
                    options.IsNetWonShown ? AmountWon : double.MaxValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MaxValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MaxValue,
                    options.IsAllinEvShown ? AllinEV : double.MaxValue)
                .ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrency());
        }
    }
}
