/*
 * Builds the logical grid for one stats table, with one auto-sized column and row per table column
 * and row, and a border-wrapped content view for each cell that passes the display rules. The
 * constructor splits cells between ShownCells, keyed to their wrapper, and NotShownCells. In a HUD
 * it subscribes to the player's dynamic display data, so CleanCellsForPlayerFolded can later move
 * cells between the two collections. OnPlayerFolded strips every shown cell except notes icons and
 * hands counters. GetRootView and the child overrides map the grid onto a WPF Grid, which may sit
 * inside a ClippingBorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Telemetry;
using MaterialDalronexDesign;
using Thickness = System.Windows.Thickness;


namespace ZenreVex.DataView
{
	public class StatsTableViewLogical : GridLogical
	{

		private readonly StatisticsViewData data;
		private readonly StatisticsViewContext context;
		/// <summary>
		/// Applied as grid minimums only outside a HUD; also scales the postflop diagram's minimum
		/// height.
		/// </summary>
		public const double MinColumnWidth = 15;
		public const double MinRowHeight = 10;
		private StatsTable statTable;

		public StatsTable StatTable
		{
			get { return statTable; }
			set { statTable = value; }
		}
		/// <summary>
		/// In a HUD with a current hand, cells whose display options miss the hand wait in NotShownCells
		/// until the player's dynamic display data brings them back.
		/// </summary>
		public StatsTableViewLogical(StatsTable statTable, StatisticsViewData data, StatisticsViewContext context)
		{
			this.statTable = statTable;
			this.data = data;
			this.context = context;
			ShownCells = new Dictionary<StatsTableCell, FrameworkElementLogical>();
			NotShownCells = new List<StatsTableCell>();
			for (int i = 0; i < statTable.ColumnCount; i++)
				Columns.Add(new ColumnDefinitionLogical { Width = 1, GridUnitType = GridUnitType.Auto });
			for (int i = 0; i < statTable.RowCount; i++)
				Rows.Add(new RowDefinitionLogical { Height = 1, GridUnitType = GridUnitType.Auto });
			// Initial display options are checked only in a HUD with both a current hand and a
			// player in it; otherwise every cell that ProcessCellsToShow keeps is shown, and cells
			// with null DisplayOptions are always shown.
			bool checkOptions = context.IsHud && data.CurrentHand != null && data.PlayerInHand != null;
			ProcessCellsToShow(statTable.Cells, statTable, cell =>
			{
				if (!checkOptions || cell.DisplayOptions == null || DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer,
					    cell.DisplayOptions, data.HandsCount, data.PlayerInHand.IsReg == false, data.GameTypeStatData, cell.ContentFilterId ?? 0))
					AddCellLogicalView(cell);
				else
					NotShownCells.Add(cell);
			}, cell => NotShownCells.Add(cell));
			if (context.IsHud)
				context.DisplayDataEventAggregator?.Subscribe(data.Player, CleanCellsForPlayerFolded);
		}

		/// <summary>
		/// The wrapper is kept per cell so the fold handlers can remove exactly that element from
		/// Children.
		/// </summary>
		public Dictionary<StatsTableCell, FrameworkElementLogical> ShownCells;
		public List<StatsTableCell> NotShownCells;

		public static void ProcessCellsToShow(List<StatsTableCell> cells, StatsTable statsTable, Action<StatsTableCell> handleCellToShow, Action<StatsTableCell> handleCellToRemove)
		{
			try
			{
				bool[] showInRow = null;
				bool[] showInColumn = null;
				// In table mode a default-content cell survives only if its row and its column
				// each hold some non-default cell. Example: in a 2x2 table where only Row 0 Column
				// 0 is non-default, the default cell at Row 0 Column 1 is dropped because column 1
				// is unmarked, and the one at Row 1 Column 0 is dropped because row 1 is unmarked.
				if (statsTable.DisplayAsTableInHud)
				{
					showInRow = new bool[statsTable.RowCount];
					showInColumn = new bool[statsTable.ColumnCount];
					foreach (StatsTableCell cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
					{
						if (!cell.IsContentDefault())
						{
							showInColumn[cell.Column] = true;
							showInRow[cell.Row] = true;
						}
					}
				}
				// Cells at or beyond the table's row or column count are skipped in both passes
				// and reach neither callback.
				foreach (StatsTableCell cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
				{
					if (cell.IsContentDefault())
					{
						if (!statsTable.DisplayAsTableInHud || !showInRow[cell.Row] || !showInColumn[cell.Column])
						{
							handleCellToRemove(cell);
							continue;
						}
					}
					// handleCellToShow may be null when the caller only wants to learn which cells
					// to drop.
					handleCellToShow?.Invoke(cell);
				}
			}
			catch (IndexOutOfRangeException e)
			{
				LogSessions.Hud.LogException("IndexOutOfRangeException in StatsTableViewLogical.ProcessCellsToShow", e);
			}
		}

		private void AddCellLogicalView(StatsTableCell cell)
		{
			FrameworkElementLogical wrapper;
			// The background falls back to Transparent, and no border brush is set while the
			// thickness is default.
			wrapper = new BorderLogical(GetContentLogicalView(cell, data, context))
			{
				Background = cell.Background?.Value?.Background ?? "Transparent",
				BorderBrush = cell.BorderThickness.IsDefault() ? null : cell.Border?.Value?.Brush,
				BorderThickness = cell.BorderThickness.ToThickness()
			}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

			AddLogicalChild(wrapper);

			// If a cell is added twice, its second wrapper still becomes a child, but only the
			// first stays tracked in ShownCells.
			if (!ShownCells.ContainsKey(cell))
			{
				ShownCells.Add(cell, wrapper);
			}
			else
			{
				LogSessions.Main.LogWarning($"Two links to the same cell in StatsTable : Col = {cell.Column}, Row = {cell.Row}");
				Telemetric.TrackEventOnce("Two links to the same cell in StatsTable");
			}
		}

		private void CleanCellsForPlayerFolded(PlayerDynamicDisplayData displayData)
		{
			// A table already taken out of the visual tree ignores display updates.
			if (IsRemovedFromVisualTree)
				return;

			List<StatsTableCell> removed = new List<StatsTableCell>();
			// Shown cells whose options miss the new dynamic data leave Children now. They leave
			// ShownCells later, because the dictionary is being enumerated here.
			foreach (var item in ShownCells.Where(x => x.Key.DisplayOptions != null && !DisplayOptionsHelper.HitsDynamicOptions(x.Key.DisplayOptions, displayData)))
			{
				Children.Remove(item.Value);
				removed.Add(item.Key);
			}
			if (removed.Count > 0)
				RequiresUpdate = true;

			List<StatsTableCell> cellsToAdd = new List<StatsTableCell>();
			// Candidates for return are the non-default waiting cells.
			foreach (StatsTableCell cell in NotShownCells.Where(x => !x.IsDefault()))
			{
				if (cell.DisplayOptions != null)
				{
					// && binds tighter than ||, so a cell is tested if it has dynamic options, or
					// if this is a replayer with HideHudIfFolded and the player has not folded. It
					// comes back only if it hits both the dynamic and the initial options.
					if (cell.DisplayOptions.HasDynamicOpitons() || context.IsReplayer && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded)
					{
						if (DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, displayData)
							&& DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, data.PlayerInHand.IsReg == false, data.GameTypeStatData, cell.ContentFilterId ?? 0))
						{
							cellsToAdd.Add(cell);
							continue;
						}
					}
				}

				// Cells with display options that failed the test stop here. A cell without
				// options returns only in a replayer with HideHudIfFolded when the player is not
				// folded.
				if ((context.IsReplayer && cell.DisplayOptions == null && ConfigHudGeneral.I.HideHudIfFolded) == false)
					continue;

				if (displayData.IsFolded)
					continue;

				cellsToAdd.Add(cell);
			}

			// Cells are moved only after the candidate loop, so cells removed in this call are not
			// reconsidered in the same call.
			foreach (StatsTableCell cell in removed)
			{
				ShownCells.Remove(cell);
				NotShownCells.Add(cell);
			}

			if (cellsToAdd.Count > 0)
			{
				// The table rule is re-run on the still-shown cells plus the candidates, and any
				// candidate it drops is taken out of cellsToAdd and stays waiting. This way a
				// default cell returns only once its row and column have content.
				ProcessCellsToShow(ShownCells.Keys.Union(cellsToAdd).ToList(), StatTable, null, x => cellsToAdd.Remove(x));
				if (cellsToAdd.Count > 0)
				{
					RequiresUpdate = true;
					foreach (StatsTableCell cell in cellsToAdd)
					{
						AddCellLogicalView(cell);
						NotShownCells.Remove(cell);
					}
				}
			}
		}

		public bool HasCellsToShowAfterFold()
		{
			// True when a notes icon or hands counter is still shown, since OnPlayerFolded keeps
			// those two kinds.
			return ShownCells.Any(x => x.Key.Content is NotesIconCellContent || x.Key.Content is HandsCounterCellContent);
		}

		public void OnPlayerFolded()
		{
			// The list is built before the loop because entries are removed from ShownCells while
			// iterating. Outside a replayer the removed cells are dropped entirely, so later
			// display data cannot restore them.
			List<KeyValuePair<StatsTableCell, FrameworkElementLogical>> shownCells = ShownCells.Where(x => !(x.Key.Content is NotesIconCellContent) && !(x.Key.Content is HandsCounterCellContent)).ToList();
			foreach (KeyValuePair<StatsTableCell, FrameworkElementLogical> cell in shownCells)
			{
				Children.Remove(cell.Value);
				ShownCells.Remove(cell.Key);
				if (context.IsReplayer)
					NotShownCells.Add(cell.Key);
			}
			if (shownCells.Count > 0)
				RequiresUpdate = true;
		}

		public FrameworkElementLogical GetContentLogicalView(StatsTableCell cell, StatisticsViewData data, StatisticsViewContext context)
		{
			// Content kinds blocked by a when-guard, such as nicknames, notes and counters in a
			// range research report, fall through to an empty GridLogical.
			switch (cell.Content)
			{
				case NicknameCellContent content when !this.context.IsRangeResearchReport:
					return new NicknameCellContentViewLogical(content, data, context) { Margin = GetPadding(cell) }
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
				case TextCellContent textCellContent:
					{
						if (!string.IsNullOrWhiteSpace(textCellContent.Text))
						{
							// A non-zero ColorRangesDependancyId makes the view read its colour
							// ranges from the stat data with that id, on a clone of data. Blank
							// text yields null, so the wrapper border gets no child.
							return new TextCellContentViewLogical(textCellContent, textCellContent.ColorRangesDependancyId == 0 ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(textCellContent.ColorRangesDependancyId)), context)
								{ Margin = GetPadding(cell) }
								.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
						}
						return null;
					}
				case StatCellContent<Filter> statCellContent:
					{
						return new FilterCellContentViewLogical(statCellContent, data, context, cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)
							{ Margin = GetPadding(cell) }
							.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
					}
				case StatCellContent<ExpressionStat> statCellContent:
					{
						return new ExpressionStatCellContentViewLogical(statCellContent, data, context)
							{ Margin = GetPadding(cell) }
							.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
					}
				case BadgeCellContent badgeCellContent:
					return new BadgeCellContentViewLogical(badgeCellContent, data.Player, data.GameTypeOption, context, data)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
				case PostflopDiagramCellContent diagramContent when this.context.IsRestrictionsApllied == false:
					return new PostflopDiagramViewLogical(diagramContent, data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(diagramContent.FilterId)), context)
						{
							// For example, a cell spanning 2 columns and 2 rows gets a minimum
							// size of 50 by 30.
							MinWidth = cell.ColumnSpan * 25,
							MinHeight = cell.RowSpan * MinColumnWidth,
						}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
				case NotesIconCellContent _ when !this.context.IsRangeResearchReport:
					return new NotesIconViewLogical(data, context)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
				case HandsCounterCellContent cellContent when !this.context.IsRangeResearchReport:
					return new HandsCounterViewLogical(cellContent, data.Player, context)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
				default:
					return new GridLogical();
			}
		}

		public override System.Windows.FrameworkElement GetRootView()
		{
			// A HUD table that is not shown as a table uses StackingGrid; every other case uses a
			// plain Grid.
			System.Windows.Controls.Grid grid = (context.IsHud && !StatTable.DisplayAsTableInHud) ? new StackingGrid() : new System.Windows.Controls.Grid();
			// HUD grids get no minimum sizes; other views get at least 15 per column and 10 per
			// row.
			Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition().WithMinWidth(context.IsHud ? 0 : MinColumnWidth)));
			Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition().WithMinHeight(context.IsHud ? 0 : MinRowHeight)));

			// In table mode inside a HUD, the grid is wrapped in a ClippingBorder with 2-unit
			// rounded corners, and the child overrides below unwrap it to reach the grid.
			return StatTable.DisplayAsTableInHud && context.IsHud ? new ClippingBorder { CornerRadius = new CornerRadius(2), Child = grid } : grid;
		}

		public override void AddChild(System.Windows.FrameworkElement rootView, System.Windows.FrameworkElement child)
		{
			(rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Add(child);
		}

		public override void RemoveChild(System.Windows.FrameworkElement rootView, System.Windows.FrameworkElement child)
		{
			(rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Remove(child);
		}

		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			return (rootView is ClippingBorder ? rootView.Cast<ClippingBorder>().Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Cast<FrameworkElement>();
		}

		public string GetCellsString()
		{
			string result = null;
			// Rows with no shown cells add nothing, not even a newline. Cells are matched by their
			// wrapper's starting Row and Column, so a spanned cell appears only at its first
			// position.
			for (int row = 0; row < Rows.Count; row++)
			{
				List<FrameworkElementLogical> rowCells = ShownCells.Values.Where(x => x.Row == row).ToList();
				if (rowCells.Count > 0)
				{
					for (int column = 0; column < Columns.Count; column++)
					{
						FrameworkElementLogical cell = rowCells.FirstOrDefault(x => x.Column == column);
						if (cell != null)
						{
							if (cell is BorderLogical)
							{
								// A wrapper with no child, such as one around blank text, prints
								// as "Emty ".
								cell = (cell as BorderLogical).FirstChild;
							}
							if (cell != null)
							{
								result += cell + "  ";
							}
							else
							{
								result += "Emty ";
							}
						}
					}
					result += "\n";
				}
			}
			// With no shown cells, result stays null and the fixed text is returned instead.
			return result ?? "no_shown_cells";
		}

		public Thickness GetPadding(StatsTableCell cell)
		{
			// With the custom gap in a HUD, GapBetweenStatsY sets the left margin and that value
			// minus 3 sets the top. For example, 5 gives left 5 and top 2. Otherwise the cell's
			// own padding is used.
			return ConfigHudGeneral.I.CustomGapBetweenStats && context.IsHud ?
				new Thickness(ConfigHudGeneral.I.GapBetweenStatsY, ConfigHudGeneral.I.GapBetweenStatsY - 3, 0, 0) : cell.Padding.ToThickness();
		}
	}
}
