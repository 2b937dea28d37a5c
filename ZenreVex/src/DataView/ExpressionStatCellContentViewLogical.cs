/*
 * Shows one statistics cell whose text is the evaluated result of an expression stat, formatted
 * and colored by configurable ranges. Update finds the stat, evaluates its expression against the
 * view's game-type data and picks a number, "∞" or "--". It then chooses the foreground color.
 * GetRootView builds the TextBlock and attaches either a click popup or a hover popup tree that
 * calls CreatePopup. OnColoraDependancyFilterDataChanged recolors from the dependency stat without
 * changing the text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using Common;
using ZenreVex.Config;
using Color = System.Windows.Media.Color;
using System.Globalization;
using Control = System.Windows.Controls.Control;


namespace ZenreVex.DataView
{
    public class ExpressionStatCellContentViewLogical : TextBlockLogical
    {
        private readonly StatCellContent<ExpressionStat> cellContent;
        private readonly StatisticsViewData viewData;
        private readonly StatisticsViewContext viewContext;
        private double? statValue;
        private ExpressionStat activeExpressionStat;


        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> cellContent, StatisticsViewData viewData, StatisticsViewContext viewContext)
        {
            this.cellContent = cellContent;
            this.viewData = viewData;
            this.viewContext = viewContext;
            HorizontalAlignment = cellContent.HorizontalAlignment;
            VerticalAlignment = cellContent.VerticalAlignment;
            // Running Update here means Text and FontOptions are already set from construction on.
            Update();
        }

        public void OnColoraDependancyFilterDataChanged()
        {
            // The color comes from the dependency stat's value; when the data, the stat or a
            // matching range is missing, the current foreground is kept.
            var color = ColorRangesHelper.GetColor(cellContent.ColorRanges, viewData.GameTypeStatData?.GetStatData(cellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;

            // Only an actual color change marks the view as needing a refresh.
            if (color != FontOptions.Foreground) {
                FontOptions.Foreground = color;
                RequiresUpdate = true;
            }
        }


        public void Update()
        {
            // Cloning keeps later color changes from writing into the cell content's options or
            // the shared default, and it drops any color set by an earlier call.
            FontOptions = (cellContent.FontOptions ?? FontOptions.Default).Clone();
            activeExpressionStat = cellContent.EntityId.GetEntity<ExpressionStat>();
            var dt = ExpressionHelper.TryEvaluate(activeExpressionStat?.Expression, viewData.GameTypeStatData);

            // A number is shown only if the result is not NaN, active restrictions do not hide a
            // stat that depends on the board or on PS hole cards, and a locked stat's pack has
            // been bought; otherwise the cell reads "--".
            if (dt != null && !double.IsNaN(Convert.ToDouble(dt, CultureInfo.InvariantCulture))
                && (!viewContext.IsRestrictionsApllied || activeExpressionStat == null || (!activeExpressionStat.DependsOnBoard() && !activeExpressionStat.DependsOnHoleCardsPs()))
                && (activeExpressionStat == null || !activeExpressionStat.IsLocked || viewContext.IsPackPurchased(activeExpressionStat.PackId)))
            {
                if (double.IsInfinity(Convert.ToDouble(dt, CultureInfo.InvariantCulture)))
                {
                    Text = "∞";
                }
                else
                {
                    var value = Convert.ToDouble(dt, CultureInfo.InvariantCulture);
                    // When this option is on, a value the helper treats as equal to 100 is shown
                    // as 99.
                    if (ConfigDataViewGeneral.I.Display99InsteadOf100 && value.IsAlmostEqual(100))
                        value = 99;

                    // For example, with a threshold of 10, 7.46 shows "7.5" and 12.6 shows "13";
                    // invariant culture always uses a dot as the separator.
                    Text = value < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal ? Math.Round(value, 1).ToString(CultureInfo.InvariantCulture) : Math.Round(value).ToString(CultureInfo.InvariantCulture);

                    // Above 1000 the value is truncated to int and this formatted text replaces
                    // the rounded one.
                    if (value > 1000)
                        Text = BigNumberHelper.GetFormatted((int)value);

                    // Ranges use the unrounded result, so a value shown as 99 is still colored as
                    // the original value.
                    if (cellContent.ColorRanges != null && cellContent.ColorRanges.Count > 0)
                        FontOptions.Foreground = ColorRangesHelper.GetColor(cellContent.ColorRanges, Convert.ToDouble(dt, CultureInfo.InvariantCulture)) ?? FontOptions.Foreground;
                }
            }
            else
                Text = "--";

            // This second pass sets the color again, even when the text is "--", so it overrides
            // the color chosen above.
            if (cellContent.ColorRanges != null && cellContent.ColorRanges.Count > 0)
            {
                double? statDataDouble;

                // The dependency stat drives the color only when restrictions are off and a
                // dependency id is set; otherwise the cell's own result is used, with a null
                // result counted as 0.
                if (!viewContext.IsRestrictionsApllied && cellContent.ColorRangesDependancyId != 0)
                {
                    var dependencyStatData = viewData.GameTypeStatData?.GetStatData(cellContent.ColorRangesDependancyId);
                    if (dependencyStatData == null)
                        statDataDouble = null;
                    else
                        statDataDouble = dependencyStatData.StatValueDouble();
                }
                else
                    statDataDouble = Convert.ToDouble(dt ?? 0, CultureInfo.InvariantCulture);

                // Under restrictions only the first two ranges are considered.
                FontOptions.Foreground = ColorRangesHelper.GetColor((viewContext.IsRestrictionsApllied? cellContent.ColorRanges.Take(2).ToList():cellContent.ColorRanges), statDataDouble) ?? FontOptions.Foreground;
            }
        }


        public override FrameworkElement GetRootView()
        {
            TextBlock tb = (TextBlock)base.GetRootView();
            tb.ToolTip = activeExpressionStat?.Name;

            // Block line height equal to the font size keeps lines from taking extra leading.
            tb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            tb.LineHeight = tb.FontSize;

            // A popup is attached only when one is assigned with a nonzero id; in click mode it
            // gets a copy of the context with IsHud off.
            if (cellContent.IsPopupAssigned && cellContent.AssignedPopupId != 0)
            {
                if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                {
                    StatsTableCellPopupHelper.AssignPopupOnClick(tb, cellContent.AssignedPopupId, viewData, viewContext.Clone().Do(x => x.IsHud = false));
                }
                else
                {
                    new PopupTreeController(tb, CreatePopup, ConfigStatsPopupGeneral.HoverDelay(viewContext.IsHud));
                }
            }

            return SetProperties(tb);
        }

        /// <summary>
        /// Returns null when this is a HUD cell and HUD popups are disabled; the popup receives a
        /// non-HUD copy of the context, so the original context is left unchanged.
        /// </summary>
        Window CreatePopup()
        {
            if (viewContext.IsHud && HudManager.IsPopupsDisabled)
                return null;

            return StatsTableCellPopupHelper.GetAssignedPopupWindow(cellContent.AssignedPopupId, viewData, viewContext.Clone().Do(x => x.IsHud = false));

        }

        public override string ToString()
        {
            return $"{Text} [ES: {activeExpressionStat?.Name}]";
        }
    }

}
