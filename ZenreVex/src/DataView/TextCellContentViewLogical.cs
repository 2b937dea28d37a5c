/*
 * Turns a text cell's content into a text block whose foreground can follow a stat value through
 * color ranges, and which can open an assigned popup on click or hover. The constructor copies
 * text, font and alignment, and applies the color ranges once when there are any. GetRootView then
 * builds the block and wires up the popup.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class TextCellContentViewLogical : TextBlockLogical
	{
		private readonly TextCellContent _content;
		private readonly StatisticsViewData _data;
		private readonly StatisticsViewContext _statisticsViewContext;

		public TextCellContentViewLogical(TextCellContent content, StatisticsViewData data, StatisticsViewContext statisticsViewContext)
		{
			_content = content;
			_data = data;
			_statisticsViewContext = statisticsViewContext;
			Text = content.Text;
			// Foreground changes below are made on this clone. When the content has no font
			// options, FontOptions.Default is the source.
			FontOptions = (content.FontOptions ?? FontOptions.Default).Clone();
			HorizontalAlignment = content.HorizontalAlignment;
			VerticalAlignment = content.VerticalAlignment;
			// Null or empty ColorRanges skip the initial coloring, since a null count is not
			// greater than zero.
			if (content.ColorRanges?.Count > 0)
				OnColoraDependancyFilterDataChanged();
		}

		/// <summary>
		/// Uses the data's own stat when there is one, otherwise the game type stat with
		/// ColorRangesDependancyId; with neither, the color is left as it is. A value that matches
		/// no range keeps the current foreground, and RequiresUpdate is set only when the color
		/// actually changes.
		/// </summary>
		public void OnColoraDependancyFilterDataChanged()
		{
			var statData = _data.StatData;
			if (statData == null)
			{
				statData = _data.GameTypeStatData?.GetStatData(_content.ColorRangesDependancyId);
			}

			if (statData == null)
			{
				return;
			}

			var foreground = ColorRangesHelper.GetColor(_content.ColorRanges, statData.StatValueDouble()) ?? FontOptions.Foreground;
			if (foreground != FontOptions.Foreground)
			{
				RequiresUpdate = true;
				FontOptions.Foreground = foreground;
			}
		}

		public override FrameworkElement GetRootView()
		{
			var rootView = (TextBlock) base.GetRootView();
			// Block line height equal to the font size makes every line exactly that tall, for
			// example 12 units for a font size of 12.
			rootView.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			rootView.LineHeight = FontOptions.FontSize;
			RootView = rootView;
			ManualTreeHelper.SetLogicalView(rootView, this);
			// An assigned popup needs both the flag and a non-zero id. The popup gets a cloned
			// context with IsHud cleared, so the cell's own context stays unchanged.
			if (_content.IsPopupAssigned && _content.AssignedPopupId != 0)
			{
				if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
				{
					StatsTableCellPopupHelper.AssignPopupOnClick(rootView, _content.AssignedPopupId, _data, _statisticsViewContext.Clone().Do(x => x.IsHud = false));
				}
				else
				{
					new PopupTreeController(rootView, () =>
					{
						// This check runs each time the factory is called, not once when the cell
						// is built.
						if (_statisticsViewContext.IsHud && HudManager.IsPopupsDisabled)
						{
							return null;
						}
						return StatsTableCellPopupHelper.GetAssignedPopupWindow(_content.AssignedPopupId, _data, _statisticsViewContext.Clone().Do(x => x.IsHud = false));
					}, ConfigStatsPopupGeneral.HoverDelay(_statisticsViewContext.IsHud));
				}
			}

			return rootView;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
