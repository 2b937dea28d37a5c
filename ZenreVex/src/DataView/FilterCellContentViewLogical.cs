/*
 * Builds and refreshes the text of one statistics table cell for a filter stat, and attaches the
 * cell's hover or click popups. Update works out the display state from the cell settings, the
 * stat data and the context: value string, opportunity count, vs-hero variant, small-sample
 * opacity and color-range foreground. GetRootView creates a TextBlock, attaches popup controllers
 * and then calls UpdateRootView, which turns that state into text runs. OnFilterDataChanged and
 * OnColoraDependancyFilterDataChanged recompute state and set RequiresUpdate so the view is
 * redrawn later. Update must have run before any rendering or popup method, since they read
 * statCellContent, data and context.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class FilterCellContentViewLogical : FrameworkElementLogical
	{
		/// <summary>
		/// These four indexes are passed unchanged to the StatNoteMarkerVisibilityController
		/// created in UpdateRootView.
		/// </summary>
		private readonly int activePopupIndex;
		private readonly int dataViewGriupIndex;
		private readonly int rowIndex;
		private readonly int colIndex;
		private readonly Filter filter;
		/// <summary>
		/// Assigned by Update and read by every rendering and popup method.
		/// </summary>
		private StatCellContent statCellContent;
		private StatisticsViewData data;
		private StatisticsViewContext context;

		/// <summary>
		/// Rebuilt on each Update from the cell's FontOptions or the default; VsHeroFont is the
		/// same font with underlining on.
		/// </summary>
		public FontOptions Font;
		public FontOptions VsHeroFont;

		public string StatValueString;
		public bool ShowOpportunities;
		public int Opportunities;
		public FontOptions OpportunitiesFontOptions;

		public bool ShowVsHeroStatValue;
		public bool SubstituteByVsHero;
		public bool ShowVsHeroOpportunities;

		public string StatValueStringVsHero;
		public int OpportunitiesVsHero;

		/// <summary>
		/// Either 1 or the configured small-sample opacity, chosen in Update from the opportunity
		/// count.
		/// </summary>
		private double Opacity;
		private double vsHeroStatsOpacity;

		/// <summary>
		/// True when restrictions apply and the filter depends on the board or on hole cards; it
		/// blanks the stat and suppresses the default popup.
		/// </summary>
		private bool isLocked;

		public FilterCellContentViewLogical(
			int activePopupIndex, int dataViewGriupIndex, int rowIndex, int colIndex, Filter filter)
		{
			this.activePopupIndex = activePopupIndex;
			this.dataViewGriupIndex = dataViewGriupIndex;
			this.rowIndex = rowIndex;
			this.colIndex = colIndex;
			this.filter = filter;
		}

		/// <summary>
		/// If data has no StatData yet, Update gets a clone whose StatData is the stat for this
		/// cell's entity.
		/// </summary>
		public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context,
			int colIndex, int rowIndex, int columnSpan, int rowSpan)
		{
			this.rowIndex = rowIndex;
			this.colIndex = colIndex;
			this.filter = statCellContent.EntityId.GetEntity<Filter>();
			Update(statCellContent, data.StatData != null ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(statCellContent.EntityId)), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnColoraDependancyFilterDataChanged()
		{
			// A null color leaves both fonts unchanged and requests no redraw.
			var color = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
				data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble());
			if (color != null && (color != Font.Foreground || color != VsHeroFont?.Foreground))
			{
				Font.Foreground = color;
				if (VsHeroFont != null) VsHeroFont.Foreground = color;

				// Only flags the view for redraw; the TextBlock is rebuilt later through
				// UpdateRootView.
				RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFilterDataChanged()
		{
			// Uses the same StatData rule as the constructor before recomputing all display state.
			Update(statCellContent, data.StatData != null 
				? data 
				: data.Clone().WithStatData(data.GameTypeStatData.GetStatData(statCellContent.EntityId)), context);

			RequiresUpdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			this.statCellContent = statCellContent;
			this.data = data;
			this.context = context;
			this.Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
			this.VsHeroFont = Font.Clone();
			this.VsHeroFont.IsUnderlined = true;
			this.VerticalAlignment = statCellContent.VerticalAlignment;
			this.HorizontalAlignment = statCellContent.HorizontalAlignment;

			isLocked = context.IsRestrictionsApllied && filter != null && (filter.DependsOnBoard() || filter.DependsOnHoleCardsPs());

			// A locked cell is treated exactly like missing stat data.
			StatData statData = isLocked ? null : data.GameTypeStatData?.GetStatData(statCellContent.EntityId);

			// Shows the "--" placeholder at small-sample opacity when locked, without data,
			// without a filter, or when the filter's pack is locked and not purchased.
			if (statData == null || filter == null || (filter.IsLocked && !context.IsPackPurchased(filter.PackId)))
			{
				StatValueString = "--";
				Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
			}
			else
			{
				// With MaxOppsToEnableStatOpacity at 10, a stat with 7 opportunities is dimmed
				// while one with 10 is drawn at full opacity.
				if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}
				else
				{
					Opacity = 1;
				}

				StatValue value = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);

				StatValueString = value.ValueString;
				Opportunities = value.Opps;
				// The count is shown only up to MaxOppsToShowOpps, and in the HUD only when the
				// HUD config enables opportunities.
				ShowOpportunities = value.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
				OpportunitiesFontOptions = new FontOptions
				{
					FontSize = ConfigDataViewGeneral.I.OppsFontSize,
					Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush,
				};

				StatValue vsHeroStat = StatValueHelper.GetStatValue(statData.VsHeroCases, statData.VsHeroOpps);

				// The vs-hero value needs a value, no opt-out on the cell, auto vs-hero enabled
				// for the HUD or popup setting, and at least the configured minimum of
				// opportunities.
				ShowVsHeroStatValue = vsHeroStat.Value.HasValue && !statCellContent.DoNotShowVsHeroStatInScopes &&
									  (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) 
										&& vsHeroStat.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);

				OpportunitiesVsHero = vsHeroStat.Opps;

				if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					vsHeroStatsOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}
				else
				{
					vsHeroStatsOpacity = 1;
				}

				// Substitution uses its own minimum and opt-out flag and is off in hero statistics
				// mode; when true, UpdateRootView shows only the vs-hero value.
				SubstituteByVsHero = !context.IsHerosStatisticsMode && vsHeroStat.Value.HasValue && !statCellContent.DoNotSubstituteByVsHeroStat &&
									 (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero)
									 && vsHeroStat.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);

				ShowVsHeroOpportunities = vsHeroStat.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
				StatValueStringVsHero = vsHeroStat.ValueString;
			}
			
			// Color ranges apply only when present and either keyed to this stat's own value or
			// restrictions are off.
			if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0
				&& (statCellContent.ColorRangesDependancyId == 0 || !context.IsRestrictionsApllied))
			{
				// Under restrictions only the first two ranges are used; a dependency id other
				// than 0 colors by that other stat's value, and a null color keeps the current
				// foreground.
				Font.Foreground = ColorRangesHelper.GetColor(
									  context.IsRestrictionsApllied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
									  statCellContent.ColorRangesDependancyId == 0
										  ? statData?.StatValue?.Value
										  : data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble())
								  ?? Font.Foreground;
				// Same rule for the vs-hero font, but keyed to the vs-hero value when there is no
				// dependency.
				VsHeroFont.Foreground =ColorRangesHelper.GetColor(
										   context.IsRestrictionsApllied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
										   statCellContent.ColorRangesDependancyId == 0
											   ? statData?.VsHeroStatValue?.Value
											   : data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) 
									   ?? VsHeroFont.Foreground;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			TextBlock tb = (TextBlock) rootView;
			
			// Clearing first lets repeated calls rebuild the runs without duplicating them.
			tb.Inlines.Clear();

			if (!context.IsRangeResearchReport)
			{
				// Range research reports get no note marker controller.
				StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(tb, 
				new StatNoteMarkerVisibilityController(tb, data, statCellContent.EntityId,
					activePopupIndex, dataViewGriupIndex, rowIndex, colIndex));
			}

			// show main stat cell
			if (SubstituteByVsHero == false)
			{
				// Short mode sets plain Text instead of runs and returns early.
				if (ShowOpportunities == false && ShowVsHeroStatValue == false)
				{
					tb.Text = StatValueString;

					tb.WithFontOptions(Font);

					// The foreground is turned into a string and back into a brush so the stat
					// opacity can be applied to it.
					tb.Foreground = (tb.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);

					return tb;
				}

				// long mode stat
				tb.Inlines.Add(new Run(StatValueString)
					.WithFontOptions(Font)
					.WithForegroundOpacity(Opacity));
				
				if (ShowOpportunities)
				{
					// With 42 opportunities this yields "(42)" when IsOpportunitiesInScopes is set
					// and "42" otherwise, since concatenating null adds nothing.
					string valueString = (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null)+
					                     Opportunities.ToString(CultureInfo.InvariantCulture)+
					                     (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null);

					tb.Inlines.Add(new Run(valueString)
						.WithFontOptions(OpportunitiesFontOptions)
						.WithForegroundOpacity(Opacity));
				}
			}
			else
			{
				// Substituted mode shows a leading space and the underlined vs-hero value, then
				// returns without the main stat.
				tb.Inlines.Add(new Run(" "+StatValueStringVsHero)
					.WithFontOptions(VsHeroFont)
					.WithForegroundOpacity(vsHeroStatsOpacity));

				if (ShowVsHeroOpportunities)
				{
					tb.Inlines.Add(new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture))
						.WithFontOptions(OpportunitiesFontOptions)
						.WithForegroundOpacity(vsHeroStatsOpacity));
				}

				return tb;
			}

			// Appended after the main stat, so main 45 with 30 opportunities, vs-hero 52 with 12
			// and scopes on gives "45(30)(52(12))".
			if (ShowVsHeroStatValue)
			{
				// vs hero stat cell
				tb.Inlines.Add(new Run("(")
					.WithFontOptions(Font)
					.WithForegroundOpacity(vsHeroStatsOpacity));

				tb.Inlines.Add(new Run(StatValueStringVsHero)
					.WithFontOptions(VsHeroFont)
					.WithForegroundOpacity(vsHeroStatsOpacity));

				if (ShowVsHeroOpportunities)
				{
					string valueString = (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
					                     OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) +
					                     (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null);

					tb.Inlines.Add(new Run(valueString)
						.WithFontOptions(OpportunitiesFontOptions)
						.WithForegroundOpacity(vsHeroStatsOpacity)); 
				}

				tb.Inlines.Add(new Run(")")
					.WithFontOptions(Font)
					.WithForegroundOpacity(vsHeroStatsOpacity));
			}

			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			TextBlock rootView = new TextBlock();

			// An assigned popup opens on hover unless click mode is configured; otherwise the
			// default filter popup is used unless the cell is locked or an assigned popup hides
			// it.
			if (statCellContent.IsPopupAssigned && statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				new PopupTreeController(rootView, GetAssignedPopupWindow, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));
			}
			else if (!isLocked && (statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned))
			{
				new PopupTreeController(rootView, GetFilterStatPopupWindow, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));
			}

			if (statCellContent.IsPopupAssigned && statCellContent.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				// In click mode the assigned popup gets a context clone with IsHud set to false.
				StatsTableCellPopupHelper.AssignPopupOnClick(rootView, statCellContent.AssignedPopupId, 
					this.data, this.context.Clone().Do(x => x.IsHud = false));
			}

			UpdateRootView(rootView);

			// Fixing line height to the font size with BlockLineHeight stacks lines at exactly
			// that height whatever the run sizes.
			rootView.LineHeight = Font.FontSize;
			rootView.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

			return SetProperties(rootView);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Yields for example "45 52h[name]", or "52h[name]" when substituted; "h" marks the
			// vs-hero value.
			string defaultString = StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);

			return (SubstituteByVsHero ? StatValueStringVsHero + "h" : defaultString) + "[" + ( filter != null ? filter.Name : "null" ) + "]";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window GetAssignedPopupWindow()
		{
			// Returning null lets the popup controller open nothing while HUD popups are disabled.
			if (context.IsHud && HudManager.IsPopupsDisabled)
			{
				return null;
			}

			return StatsTableCellPopupHelper.GetAssignedPopupWindow(statCellContent.AssignedPopupId, data,
				context.Clone().Do(x => x.IsHud = false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window GetFilterStatPopupWindow()
		{
			if (context.IsHud && HudManager.IsPopupsDisabled)
			{
				return null;
			}

			// The default popup gets a data clone whose StatData is this cell's stat, and a
			// context marked as not HUD.
			return StatsTableCellPopupHelper.GetFilterStatPopupWindow(statCellContent,
				data.Clone().WithStatData(data.GameTypeStatData.GetStatData(statCellContent.EntityId)),
				context.Clone().Do(x => x.IsHud = false));
		}
	}
}
