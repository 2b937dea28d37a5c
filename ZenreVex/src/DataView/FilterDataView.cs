/*
 * Builds readable descriptions of filters, display options and parameter values for the UI. Enum
 * parameter names are mapped to resource strings by stripping the markers "Left", "Right", "InBB"
 * and "InM" and reading the static property of that name by reflection. Paired Left/Right
 * parameters are merged into one range run. Two markup converters expose these descriptions to
 * bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Properties;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    using FilterEditor = ZenreVex.Properties.FilterEditor;
    using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

    public static class AutoDescriptionHelper
    {
        /// <summary>
        /// The filter's own view comes first. Display conditions, with a header and top margin 10,
        /// are added only when the options differ from the defaults.
        /// </summary>
        public static StackPanel GetDescription(Filter filter, DisplayOptions displayOptions)
        {
            var panel = new StackPanel().WithChildren(filter.GetDescriptionView());
            if (!displayOptions.IsDefault())
            {
                panel.AddTextBlock(PopupHudEditor.DisplayConditionsCaps).WithFontOptions(ConfigFilterDescription.I.Header1).WithMargin(top: 10);
                panel.AddChild(displayOptions.GetDescriptionView());
            }

            return panel;
        }

        /// <summary>
        /// Both halves of a Left/Right pair, and their InBB or InM forms, resolve to one shared
        /// resource property. A property of the stripped name must exist on FilterEditor.
        /// </summary>
        public static string GetDescription(this HandOptionParameters par) => (string)typeof(FilterEditor).
            GetProperty(par.ToString().
                Remove("Left").
                Remove("Right").
                Remove("InBB").
                Remove("InM")).GetValue(null);

        public static string GetDescription(this ActionParameters par)
        {
            // These two names are checked first because stripping "Left" from them would not give
            // their own resource key.
            if (par == ActionParameters.IsHeroLeftInHand)
                return FilterEditor.IsHeroLeftInHand;
            if (par == ActionParameters.IsFishOrAtLeast2RegsLeft)
                return FilterEditor.IsFishOrAtLeast2RegsLeft;
            return (string)typeof(FilterEditor).
                GetProperty(par.ToString().
                    Remove("Left").
                    Remove("Right").
                    Remove("InBB").
                    Remove("InM")).GetValue(null);
        }

        /// <summary>
        /// Yields one Run per parameter in dictionary order. A Left/Right pair yields a single run,
        /// and the opposite half is recorded so it is skipped when reached later.
        /// </summary>
        public static IEnumerable<Run> GetDescription<T>(Dictionary<T, double> pars, Func<T, string> getParDescription)
        {
            var conf = ConfigFilterDescription.I;
            var alreadyReturnPars = new List<T>();
            foreach (var parAndValue in pars)
            {
                if(alreadyReturnPars.Contains(parAndValue.Key))
                    continue;

                var parDescription = parAndValue.Key.ToString();
                // This flag's name ends in "Left" but it is not the lower bound of a range.
                var isLeft = parDescription.EndsWith("Left") && !Equals(parAndValue.Key, ActionParameters.IsFishOrAtLeast2RegsLeft);
                var isRight = parDescription.EndsWith("Right");
                if (!isLeft && !isRight)
                {
                    yield return new Run(getParDescription(parAndValue.Key)).WithFontOptions(conf.DetailsFont);
                    continue;
                }

                // RemoveLast(4) drops "Left" and RemoveLast(5) drops "Right", so "AInBBLeft" maps
                // to "AInBBRight" and the reverse.
                var oppositePar = isLeft ? parDescription.RemoveLast(4) + "Right" : parDescription.RemoveLast(5) + "Left";
                var oppositeParam = (T)Enum.Parse(typeof(T), oppositePar);
                // The other bound is optional. A lone Left value of 3 with "InBB" in its name
                // renders as "3bb ≤ description".
                double? parValueMax = pars.ContainsKey(oppositeParam) ? pars[oppositeParam] : (double?)null;
                var bb = parDescription.Contains("InBB");
                var m = parDescription.Contains("InM");
                var hasM = bb || m;
                // Left values are lower bounds and Right values are upper bounds. The unit suffix
                // is "bb" for InBB and "M" for InM.
                if (isLeft)
                {
                    yield return new Run(
                            $"{parAndValue.Value.RoundDeviation()}{(hasM ? (bb ? "bb" : "M") : null)} ≤ {getParDescription(parAndValue.Key)}{(parValueMax != null ? " ≤ " + parValueMax.Value.RoundDeviation() + (hasM ? (bb ? "bb" : "M") : null) : null)}"
                        )
                        .WithFontOptions(conf.DetailsFont);
                }
                else if (isRight)
                    yield return new Run(
                            $"{(parValueMax != null ? $"{parValueMax.Value.RoundDeviation()}{(hasM ? (bb ? "bb" : "M") : null)} ≤ " : null)}{getParDescription(parAndValue.Key)} ≤ {parAndValue.Value.RoundDeviation()}{(hasM ? (bb ? "bb" : "M") : null)}"
                        )
                        .WithFontOptions(conf.DetailsFont);
                // Marking the opposite half prevents a second run for the same range.
                alreadyReturnPars.Add(oppositeParam);
            }
        }


        /// <summary>
        /// The resource key is the property name without "Range" and the unit markers. "InBb" also
        /// counts as big blinds, and the unit is appended after the range text.
        /// </summary>
        public static string GetRangeDescription(Range range, string propertyName, Type resourcedDic)
        {
            var m = propertyName.Contains("InM");
            var bb = propertyName.Contains("InBB") || propertyName.Contains("InBb");
            var hasM = m || bb;
            return range.GetDescription((string)resourcedDic.GetProperty(propertyName.Remove("Range").Remove("InBB").Remove("InBb").Remove("InM")).GetValue(null), 2) +
                   (hasM ? bb ? " bb" : " M" : null);
        }
    }

    public class FilterToDescriptionConverter : MarkupConverter
    {
        /// <summary>
        /// Accepts a Filter or an int id resolved through GetFilter. A null value or an unresolved
        /// id gives null.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            var filter = value as Filter;
            if (filter == null)
                filter = ((int)value).GetFilter();

            return filter != null ? new AutoDescriptionView(filter): null;
        }
    }

    public class ExpressionStatToDescriptionViewModel : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An expression stat is described by its own description text; other values have none.
            return (value as ExpressionStat)?.Description;
        }
    }
}
