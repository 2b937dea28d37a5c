/*
 * Lays out one filter's statistics as a vertical WPF panel for a popup. The panel holds an
 * uppercase header with the filter name, then rows for results (won hand, went to showdown, won at
 * showdown), hero and villain next-action splits, action profit and frequency per 1000 hands. Most
 * sections come in two forms: one appends a horizontal row to this panel, the other fills cells of
 * a caller's Grid at a given row. In the Grid form the title is in column 0 and values sit in
 * later columns. All text is built by shared helpers that apply the font option fields set in the
 * constructor and append an opportunity count only when it is between 1 and the configured
 * maximum.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Common;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

using HandEvaluator;
using HoldemHand;

using Brushes=System.Windows.Media.Brushes;


namespace ZenreVex.DataView
{
    /// <summary>
    /// Subclasses build the popup body; AddCommonStats appends the shared compact sections, and the
    /// Grid overloads let a subclass place the same data in its own table instead.
    /// </summary>
    public class StatPopupView : StackPanel
    {
        int filterId;
        Filter filter;

        /// <summary>
        /// Either the caller's object, when it already has StatData, or a clone carrying the
        /// filter's stat data, so the passed object is not the one given new stat data.
        /// </summary>
        protected readonly StatisticsViewData Data;
        protected readonly StatisticsViewContext Context;
        /// <summary>
        /// Details of one filter's stat; data without the filter's StatData gets a copy that holds it.
        /// </summary>
        public StatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
        {
            FilterId = filterId;
            Filter = filterId.GetEntity<Filter>();
            // When GameTypeStatData is null, the null-conditional call gives null and the clone is
            // created with null StatData.
            Data = data.StatData != null ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(filterId));
            Context = context;
            // The font options are assigned before the header is built below, because
            // GetHeaderTextBlock reads HeaderFontOptions; moving the header above these lines
            // would style it with a null option.
            StatValueFontOptions = new FontOptions { FontSize = 12, Foreground = "#ffffff" };
            StatTitleFontOptions = new FontOptions { FontSize = 12, Foreground = "#9e9e9e" };
            AmountWonPositiveFontOptions = new FontOptions { FontSize = 12, Foreground = "#11bb73" };
            AmountWonNegativeFontOptions = new FontOptions { FontSize = 12, Foreground = "#e53e74" };
            HeaderFontOptions = new FontOptions { FontSize = 13, Foreground = "#ffffff", IsBold = true };
            // The header is added only when the id resolves to a Filter entity, so a popup for an
            // unknown id starts directly with its stats.
            if (Filter != null)
                this.AddChild(GetHeaderTextBlock(Filter.Name));
        }

        /// <summary>
        /// The sections common to both stat popups: results, next actions and frequency.
        /// </summary>
        protected void AddCommonStats()
        {
            // The call order is the vertical order of the rows; only the first two sections return
            // a panel, so only they get the 8-unit top spacing.
            AddFinalStats().WithMargin(top: 8);
            AddNextActionStats().WithMargin(top: 8);
            AddNextVillActionData();
            AddFrequency();
        }

        public int FilterId
        {
            get { return filterId; }
            set { filterId = value; }
        }

        public Filter Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public FontOptions StatValueFontOptions;
        public FontOptions StatTitleFontOptions;
        public FontOptions AmountWonPositiveFontOptions;
        public FontOptions AmountWonNegativeFontOptions;
        public FontOptions HeaderFontOptions;

        /// <summary>
        /// Uses columns 0 to 3 of the given row: the title and won-hand value in 0 and 1, then the
        /// two showdown title/value pairs in stacked panels at columns 2 and 3, each indented 16.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFinalStats(Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Won Hand"), 0, row);
            grid.AddChild(StatTextBlock(Data.StatData.WonHandStatValue), 1, row);
            grid.AddHorizontalStackPanel(2, row)
                .WithMargin(16, 0, 0, 0)
                .WithChildren(
                    TitleTextBlock("Went to SD"),
                    StatTextBlock(Data.StatData.WentToSdStatValue));
            grid
                .AddHorizontalStackPanel(3, row)
                .WithMargin(16, 0, 0, 0)
                .WithChildren(
                    TitleTextBlock("Won at SD"),
                    StatTextBlock(Data.StatData.WonAtSdStatValue));
        }

        /// <summary>
        /// Returns the added row so the caller can set its spacing, as AddCommonStats does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StackPanel AddFinalStats()
        {
            return this
                .AddHorizontalStackPanel()
                .WithChildren(
                    StatTextBlock("Won hand ", Data.StatData.WonHandStatValue),
                    StatTextBlock("Went to sd ", Data.StatData.WentToSdStatValue).WithMargin(16, 0, 0, 0),
                    StatTextBlock("Won at sd", Data.StatData.WonAtSdStatValue).WithMargin(16, 0, 0, 0));
        }

        /// <summary>
        /// Fills columns 0 to 4: the title, "Total" and its value, then "Weak" and its value when
        /// the weak figures are meaningful.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddActionProfit(double weakActionProfitAvg, double weakActionProfitDispersion, Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Action Profit (bb)"), 0, row);

            // With zero cases the average cannot be computed, so "--" is shown with an opportunity
            // count of 0, which suppresses the count, and the weak part is skipped.
            if (Data.StatData.Cases == 0)
            {
                grid.AddChild(TitleTextBlock("Total"), 1, row).WithMargin(16, 0, 0, 0);
                grid.AddChild(StatTextBlock("--", 0), 2, row);
                return;
            }

            // Profit per case rounded to two decimals, e.g. a quotient of 3.3333 shows as 3.33.
            // Zero or above uses the positive colour and below zero the negative colour; the
            // dispersion is rounded to a whole number.
            var actionProfitAverage = Math.Round((double)(Data.StatData.ActionProfit / Data.StatData.Cases), 2);
            grid.AddChild(TitleTextBlock("Total"), 1, row).WithMargin(16, 0, 0, 0);
            grid
                .AddChild(
                    new TextBlock()
                        .WithInlines(
                            new Run(" " + actionProfitAverage.ToString(CultureInfo.InvariantCulture))
                                .WithFontOptions(actionProfitAverage >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions),
                            new Run($" (±{Math.Round(Data.StatData.ActionProfitDispersion)})")
                                .WithFontOptions(StatValueFontOptions)),
                    2, row);

            // Shown when either weak value is not almost zero and the average is a number, e.g.
            // average 0 with dispersion 2 still appears; the weak average is printed unrounded.
            if ((!weakActionProfitAvg.IsAlmostZero() || !weakActionProfitDispersion.IsAlmostZero()) && !double.IsNaN(weakActionProfitAvg))
            {
                grid.AddChild(TitleTextBlock("Weak"), 3, row).WithMargin(16, 0, 0, 0);
                grid
                    .AddChild(new TextBlock()
                        .WithInlines(
                            new Run(weakActionProfitAvg.ToString(CultureInfo.InvariantCulture))
                                .WithFontOptions(weakActionProfitAvg >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions),
                            new Run($" (±{Math.Round(weakActionProfitDispersion)})")
                                .WithFontOptions(StatValueFontOptions)),
                        4, row);
            }
        }

        /// <summary>
        /// Writes columns 0, 2 and 3 and leaves column 1 empty. FCR shows its opportunity count
        /// from the folds value, and BX from the checks value. When the hero has no opportunities
        /// the row stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextActionStats(Grid grid, int row = 0)
        {
            // A missing action set is replaced by an empty one so the opportunity check below can
            // run.
            var actionInfo = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();

            if (actionInfo.HasOppsOnHerosAction() == false)
                return;

            grid.Add(TitleTextBlock("Next actions"), 0, row);

            grid
              .AddHorizontalStackPanel(2, row)
              .WithMargin(16, 0, 0, 0)
              .WithChildren(
                            TitleTextBlock("FCR"),
                            StatTextBlock(
                                string.Format("{0}/{1}/{2}", actionInfo.HeroFoldsValue.ValueString, 
                                actionInfo.HeroCallsValue.ValueString, actionInfo.HeroRaisesValue.ValueString), actionInfo.HeroFoldsValue.Opps));

            grid
              .AddHorizontalStackPanel(3, row)
              .WithMargin(16, 0, 0, 0)
              .WithChildren(
                            TitleTextBlock("BX"),
                            StatTextBlock(
                                string.Format("{0}/{1}", actionInfo.HeroBetsValue.ValueString, actionInfo.HeroChecksValue.ValueString), actionInfo.HeroChecksValue.Opps));
        }

        /// <summary>
        /// Добавляет статистику по следующим действиям.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StackPanel AddNextActionStats()
        {
            var actionInfo = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();

              // The empty panel returned here is not added to this popup, so the caller's margin
              // call has a target without adding a blank row.
              if (!actionInfo.HasOppsOnHerosAction())
                  return new StackPanel();
              
              return this
              .AddHorizontalStackPanel()
              .WithChildren(
                            TitleTextBlock("Next actions : FCR"),
                            StatTextBlock(
                                    string.Format("{0}/{1}/{2}", actionInfo.HeroFoldsValue.ValueString, 
                                    actionInfo.HeroCallsValue.ValueString, actionInfo.HeroRaisesValue.ValueString), 
                                    actionInfo.HeroFoldsValue.Opps).WithMargin(8, 0, 0, 0),
                            TitleTextBlock("BX").WithMargin(16, 0, 0, 0),
                            StatTextBlock(
                                    string.Format("{0}/{1}", actionInfo.HeroBetsValue.ValueString, actionInfo.HeroChecksValue.ValueString), 
                                    actionInfo.HeroChecksValue.Opps).WithMargin(8, 0, 0, 0)
                           );
          }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock TitleTextBlock(string text)
        {
            // Every title shares the grey title font and left-centre alignment.
            return text.ToTextBlock(StatTitleFontOptions).AlignLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run TitleInline(string text)
        {
            return text.ToRun(StatTitleFontOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(StatValue statValue)
        {
            // Keeps the value's own opportunity count, so the count suffix follows the same range
            // rule as the other overloads.
            return this.StatTextBlock(statValue.ValueString, statValue.Opps);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string statValue, long opps)
        {
            TextBlock tb = new TextBlock();

            tb.Inlines.Add(this.GetStatValueInline(statValue));
            // The count appears only within 1..MaxOppsToShowOpps. With a maximum of 100, 42 shows
            // while 0 and 500 are hidden; callers pass 0 to hide it on purpose.
            if (opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && opps > 0)
                tb.Inlines.Add(this.GetOppsInline(opps));

            return tb.AlignLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string statTitle, string statValue, long opps)
        {
            TextBlock tb = new TextBlock();

            // The title run comes first in the title font, followed by the value run in the value
            // font, in a single text block.
            tb.Inlines.Add(statTitle.ToRun(StatTitleFontOptions));
            tb.Inlines.Add(this.GetStatValueInline(statValue));
            if (opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && opps > 0)
                tb.Inlines.Add(this.GetOppsInline(opps));

            return tb.AlignLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string title, StatValue statValue)
        {
          return StatTextBlock(title, statValue.ValueString, statValue.Opps);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run GetStatValueInline(string statValue)
        {
            // The leading space separates the value from whatever run precedes it.
            return (" " + statValue).ToRun(StatValueFontOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run GetOppsInline(long opps)
        {
            // The text is " 42", or " (42)" when IsOpportunitiesInScopes is set, since a null in
            // interpolation adds nothing. Colour, font and size come from configuration, not from
            // the font option fields.
            var oppsInline = new Run
            {
                Text = $" {(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null)}{opps}" +
                       $"{(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null)}",
                Foreground = BrushCache.Default.GetBrush(ConfigDataViewGeneral.I.OppsForegroundBrush),
                FontFamily = FontProvider.Arial,
                FontSize = ConfigDataViewGeneral.I.OppsFontSize
            };

            return oppsInline;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock GetHeaderTextBlock(string title)
        {
            // Upper-casing uses the current culture.
            return title.ToUpper().ToTextBlock(HeaderFontOptions);
        }

        /// <summary>
        /// Добавляет следующие дегствия виллена.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextVillActions(Grid grid, int row)
        {
            // Unlike the hero version, a missing action set ends the method, leaving the row
            // empty. The villain row fills columns 0 to 4 with separate title and value cells for
            // FCR and BX.
            var actionInfo = Data.StatData.NextActionsStatDatas;
            if (actionInfo == null || !actionInfo.HasOppsOnVillsAction())
                return;

            grid.AddChild(TitleTextBlock("Next Villain Actions"), 0, row);

            grid
              .AddChild(TitleTextBlock("FCR"), 1, row)
              .WithMargin(16, 0, 0, 0);
            grid
              .AddChild(
                          StatTextBlock(
                              string.Format("{0}/{1}/{2}", actionInfo.VillFoldsValue.ValueString, actionInfo.VillCallsValue.ValueString, actionInfo.VillRaisesValue.ValueString), actionInfo.VillFoldsValue.Opps),
                          2, row);

            grid
              .AddChild(TitleTextBlock("BX"), 3, row)
              .WithMargin(16, 0, 0, 0);
            grid
              .AddChild(
                          StatTextBlock(
                              string.Format("{0}/{1}", actionInfo.VillBetsValue.ValueString, actionInfo.VillChecksValue.ValueString), actionInfo.VillChecksValue.Opps),
                          4, row);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextVillActionData()
        {
            // Compact villain row; the "FCR" and "BX" labels come through the title run of
            // StatTextBlock, with no extra left spacing between the pairs.
            var actionInfo = Data.StatData.NextActionsStatDatas;
            if (actionInfo == null || !actionInfo.HasOppsOnVillsAction())
                return;

            this
                .AddHorizontalStackPanel()
                .WithChildren(
                        TitleTextBlock("Actions of Next Villain: "),
                        StatTextBlock("FCR", $"{actionInfo.VillFoldsValue.ValueString}/{actionInfo.VillCallsValue.ValueString}/{actionInfo.VillRaisesValue.ValueString}", actionInfo.VillFoldsValue.Opps),
                        StatTextBlock("BX", $"{actionInfo.VillBetsValue.ValueString}/{actionInfo.VillChecksValue.ValueString}", actionInfo.VillChecksValue.Opps));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFrequency(Grid grid, int row)
        {
            // Frequency is the count times 1000 divided by the hand count for the current game
            // type, rounded to two decimals. For example, 37 cases over 12,500 hands gives 2.96.
            // Because 1000.0 makes the division double, a zero hand count yields Infinity or NaN,
            // printed as text.
            grid.AddChild(TitleTextBlock("Frequency (per 1000 hands)"), 0, row);
            grid.AddChild(TitleTextBlock("Cases"), 1, row).WithMargin(16, 0, 0, 0);
            // Opportunity count 0 keeps the count suffix off these derived figures.
            grid.AddChild(
                StatTextBlock(Math.Round(Data.StatData.Cases * 1000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2).ToString(CultureInfo.InvariantCulture), 0), 2, row);
            grid.AddChild(TitleTextBlock("Opportunities"), 3, row)
                .WithMargin(16, 0, 0, 0);
            grid.AddChild(
                StatTextBlock(Math.Round(Data.StatData.Opportunities * 1000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2).ToString(CultureInfo.InvariantCulture), 0), 4, row);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFrequency()
        {
                // Same two per-1000-hand figures as the Grid form, joined in one sentence that
                // alternates value and title fonts, e.g. "2.96 cases and 8.4 opportunities per
                // 1000 hands".
                this.AddChild<TextBlock>(new TextBlock().WithInlines(
                    GetStatValueInline(Math.Round(Data.StatData.Cases * 1000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2).ToString(CultureInfo.InvariantCulture)),
                    TitleInline(" cases and "),
                    GetStatValueInline(Math.Round(Data.StatData.Opportunities * 1000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2).ToString(CultureInfo.InvariantCulture)),
                    TitleInline(" opportunities per 1000 hands")
                  ));
        }

        /// <summary>
        /// Добавляет действие в экшнпрофит.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="actionProfit"></param>
        /// <param name="grid"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBlock AddActionProfitDetail(string title, double actionProfit, Grid grid, int column, int row)
        {
            // Adds auto-height rows until the index exists, e.g. a grid with 2 rows and row 4
            // gains 3, so callers can place details on rows they have not created.
            if (grid.RowDefinitions.Count <= row)
                grid.AddRows(row + 1 - grid.RowDefinitions.Count, GridLength.Auto, 0);

            // Each detail takes two columns, the title at column and the value at column+1; only a
            // title in column 0 gets no left indent.
            grid
                .AddChild(TitleTextBlock(title), column, row)
                .WithMargin(column == 0 ? 0 : 16, 0, 0, 0);

            // The value is rounded to two decimals and coloured by sign like the action-profit
            // total, and it is returned so the caller can adjust it further.
            var valueTextBlock = grid
                .AddChild(
                    (new TextBlock {Text = actionProfit.Rounded(2).ToString(CultureInfo.InvariantCulture)})
                        .WithFontOptions(actionProfit >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions),
                    column + 1, row)
                .WithMargin(16, 0, 0, 0);

            return valueTextBlock;
        }
    }
}
