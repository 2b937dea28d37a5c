/*
 * Builds a popup of preflop statistics for one filter: the common stats, then one or two preflop
 * range diagrams, then a bet sizing table. The constructor does all the building, and each step
 * appends its controls below the previous ones. Bet sizing rows look up values in the shared
 * Data.StatData by each option's short id, and each value shows a range diagram on hover.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class PreflopStatPopupView : StatPopupView
    {
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
        {
            // These checks also guard the later steps, since AddBetSizing uses Filter and
            // Data.StatData without checking them again.
            if (Data.StatData == null || Filter == null)
                return;

            // The call order sets the on-screen order, because each call appends to the popup.
            AddCommonStats();
            AddPreflopDiagram();
            AddBetSizing();
        }

        private void AddPreflopDiagram()
        {
            // Options are built before the config checks.
            PreflopDiagramOptions options = new PreflopDiagramOptions() { SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id, FilterId = FilterId };

            // Side by side mode puts the alternative range on the left and the regular range 16
            // units to its right. With the alternative range display off, only the single diagram
            // below is added.
            if (ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo && ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo)
            {
                // Both diagrams are built from the same options and have rake hidden; they differ
                // only in alternativeOption.
                this.AddHorizontalStackPanel()
                    .WithChildren(
                        new PreflopDiagramViewLogical(options, Data, Context, showRake: false, alternativeOption: true).GetRootView().PackIntoClippingBorder(cornerRadius: 3),
                        new PreflopDiagramViewLogical(options, Data, Context, showRake: false, alternativeOption: false).GetRootView().PackIntoClippingBorder(cornerRadius: 3).WithMargin(left: 16)
                        )
                    .AlignToLeft()
                    .WithMargin(top: 8);
            }
            else
                this.AddChild(
                    new PreflopDiagramViewLogical(options, Data, Context, showRake: false)
                        .GetRootView()
                        .PackIntoClippingBorder(cornerRadius: 3)
                        .WithMargin(top: 8)
                        .AlignToLeft());
        }

        protected void AddBetSizing()
        {
            List<BetSizingOption> betSizingsOptions = Filter.GetBetSizingOptions();
            // With no options, not even the header is added.
            if (betSizingsOptions.Count == 0)
                return;

            this.AddChild(GetHeaderTextBlock("Bet Sizing")).WithMargin(top: 16);

            // The four auto-width columns hold the option description, its value, the
            // fold/call/raise follow-up and the bet/check follow-up; rows are added only as
            // options with data are found.
            Grid betSizingGrid = new Grid().AddColumns(4, GridLength.Auto);
            this.AddChild(betSizingGrid).WithMargin(top: 8);

            const int columnBettingOptionDesc = 0;
            const int columnBettingOptionValue = 1;
            const int columnNextHerosActionRString = 2;
            const int columnNextHerosActionValue = 3;

            // This counts filled rows only, so it falls behind i whenever an option is skipped.
            // For example, if option 0 has zero cases, option 1 goes into row 0.
            int rowBettingOption = 0;

            if (Data.StatData.BetSizingDataSet == null)
                return;

            for (int i = 0; i < betSizingsOptions.Count; i++)
            {
                BetSizingOption betSizingOption = betSizingsOptions[i];

                StatValue stat = Data.StatData.BetSizingDataSet.GetStatValue(betSizingOption.IdShort);

                // Options with no recorded cases get no row.
                if (stat.Cases == 0)
                    continue;

                betSizingGrid.AddRows(1);
                betSizingGrid
                    .AddChild(TitleTextBlock(betSizingOption.Description), row: rowBettingOption, column: columnBettingOptionDesc)
                    .AlignLeftCenter();

                // Hovering over the value shows a diagram for this option's short id, using fresh
                // options for the same filter.
                betSizingGrid
                    .AddChild(StatTextBlock(stat.ValueString, stat.Opps), row: rowBettingOption, column: columnBettingOptionValue)
                    .AlignLeftCenter()
                    .WithMargin(left: 8)
                    .WithPreflopDiagramOnHover(new PreflopDiagramOptions(FilterId), Data, Context, false, betSizingOption.IdShort);

                NextHerosActionsStatData actions = Data.StatData.BetSizingDataSet.GetNexHerosAction(betSizingOption.IdShort);

                if (actions != null)
                {
                    // Fold, call and raise value strings are joined with slashes, so values 40, 35
                    // and 25 read "40/35/25". The opportunities count comes from the fold value.
                    betSizingGrid
                        .AddChild(
                            StatTextBlock(
                                "→ FCR",
                                $"{actions.HeroFoldsValue.ValueString}/{actions.HeroCallsValue.ValueString}/{actions.HeroRaisesValue.ValueString}",
                                actions.HeroFoldsValue.Opps),
                            row: rowBettingOption,
                            column: columnNextHerosActionRString)
                        .WithMargin(left: 8);

                    // Bet and check value strings are joined the same way, with the opportunities
                    // count taken from the check value.
                    betSizingGrid
                        .AddChild(
                            StatTextBlock(
                                "BX",
                                $"{actions.HeroBetsValue.ValueString}/{actions.HeroChecksValue.ValueString}",
                                actions.HeroChecksValue.Opps),
                            row: rowBettingOption,
                            column: columnNextHerosActionValue)
                        .WithMargin(left: 16);
                }

                // The row advances only after the option has been written.
                rowBettingOption++;
            }
        }
    }
}
