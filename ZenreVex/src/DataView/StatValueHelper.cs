/*
 * Turns a cases/opportunities pair into a StatValue holding the percentage and its display text.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public static class StatValueHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatValue GetStatValue(this int cases, int opps)
        {
            StatValue statValue;
            double? value = null;

            statValue = new StatValue
            {
                Cases = cases,
                Opps = opps
            };

            // With zero opportunities Value stays null and the text is "--".
            if (opps != 0)
            {
                statValue.Value = cases / (double)opps * 100;

                // With Display99InsteadOf100 on, a value within 1e-06 of 100 shows as "99"; e.g. 7
                // of 7 gives 100, displayed "99".
                if (ConfigDataViewGeneral.I.Display99InsteadOf100 && statValue.Value.Value.IsAlmostEqual(100, 1e-06))
                    statValue.ValueString = "99";
                else
                {
                    value = statValue.Value;

                    // Values at or below the configured threshold keep one decimal, larger ones
                    // are rounded to integers; e.g. 1 of 3 gives 33.33, shown as "33.3" under a
                    // threshold of 50, else "33".
                    if (value <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
                    {
                        statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            else
            {
                statValue.ValueString = "--";
            }

            return statValue;
        }
    }
}
