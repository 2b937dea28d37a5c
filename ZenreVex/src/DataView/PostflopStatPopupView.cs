/*
 * Builds a popup of postflop statistics for one filter and player. The constructor stacks four
 * parts in order: the common stats, a postflop diagram row, a bet sizing table and a boards table.
 * Each table gets a five-column Grid. A row holds a title, a value that shows a filtered postflop
 * diagram on hover, a diagram cell, and folds/calls/raises and bets/checks figures for hero's next
 * action. Bet sizing and boards come from the filter. Values are read from Data.StatData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PostflopStatPopupView : StatPopupView
	{
		private readonly int maxBigBlind;

		public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context) : base(filterId, data, context)
		{
			maxBigBlind = filterId;
			// Without stat data or a filter the popup keeps only what the base class built, since
			// every section below reads both.
			if (Data.StatData == null || Filter == null)
				return;

			AddCommonStats();
			this.AddChild(GetPostflopDiagramCellView()).WithMargin(top: 8);
			AddBetSizings();
			AddBoards();
		}

		/// <summary>
		/// Calls the data proxy factory, then the grid factory, each once, before laying out the
		/// rows.
		/// </summary>
		private Grid AddPostflopActions(List<FilterGroup> postflopGroups, Func<PostflopDiagramDataProxy> getDataProxy, Func<Grid> getGridFunc, int startRow = 0)
		{
			return AddPostflopActions(postflopGroups, getDataProxy(), getGridFunc(), startRow);
		}

		private Grid AddPostflopActions(List<FilterGroup> postflopGroups, PostflopDiagramDataProxy dataProxy, Grid grid, int startRow = 0)
		{
			// Strong and weak groups keep separate row counters that start at startRow. Strong
			// groups fill column 0 and weak groups fill column 2, so the two lists sit side by
			// side. For example, two strong and one weak group use rows 0–1 in column 0 and row 0
			// in column 2.
			int strongRow = startRow;
			int weakRow = startRow;
			foreach (FilterGroup group in postflopGroups.Where((FilterGroup x) => !x.IsWeak))
			{
				PostflopDiagramCellDataProxy cellDataProxy = dataProxy.GetCellDataProxy(group.Id);
				// A group with no cell proxy or no hit hands takes no row.
				if (cellDataProxy != null && cellDataProxy.ListHitedHandsIds.Count != 0)
				{
					AddActionProfitDetail(group.Abbreviation, cellDataProxy.ActionProfitAverage, grid, 0, strongRow++);
				}
			}
			foreach (FilterGroup group in postflopGroups.Where((FilterGroup x) => x.IsWeak))
			{
				PostflopDiagramCellDataProxy weakCellDataProxy = dataProxy.GetCellDataProxy(group.Id);
				if (weakCellDataProxy != null && weakCellDataProxy.ListHitedHandsIds.Count != 0)
				{
					AddActionProfitDetail(group.Abbreviation, weakCellDataProxy.ActionProfitAverage, grid, 2, weakRow++);
				}
			}
			return grid;
		}

		private void AddBetSizings()
		{
			if (!ar.bnr.vgu(2288))
			{
				return;
			}
			// Each option's IdShort is the key for its stat value, its hover diagram, its diagram
			// cell and its next-action data.
			List<BetSizingOption> betSizingOptions = Filter.GetBetSizingOptions();
			if (betSizingOptions.Count == 0 || Data.StatData.BetSizingDataSet == null || Data.StatData.BetSizingDataSet.Datas.Length == 0 || betSizingOptions.Count <= 0)
			{
				return;
			}
			this.AddChild(GetHeaderTextBlock("Bet Sizing")).WithMargin(0.0, 16.0, 0.0, 0.0);
			Grid grid = new Grid().AddColumns(5);
			this.AddChild(grid).WithMargin(0.0, 8.0, 0.0, 0.0);
			int betSizingRow = 0;
			for (int i = 0; i < betSizingOptions.Count; i++)
			{
				BetSizingOption betSizingOption = betSizingOptions[i];
				StatValue statValue = Data.StatData.BetSizingDataSet.GetStatValue(betSizingOption.IdShort);
				// Options with zero cases are skipped without taking a row, so betSizingRow counts only
				// the rows actually added and can be smaller than i.
				if (statValue.Cases == 0)
				{
					continue;
				}
				// The row is added before its cells so the Grid already has the row index betSizingRow
				// when children are placed in it.
				grid.AddRows(1);
				grid.AddChild(TitleTextBlock(betSizingOption.Description), 0, betSizingRow).AlignLeftCenter();
				TextBlock valueTextBlock = grid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, betSizingRow).AlignLeftCenter().WithMargin(8.0, 0.0, 0.0, 0.0);
				// The predicate keeps only hands whose BetSizingId matches this option.
				// betSizingOption is declared inside the loop, so each row's lambda captures its
				// own option.
				PostflopDiagramDataProxy postlopDiagramDataProxy = Data.StatData.GetPostlopDiagramDataProxy(Filter, (PostflopCellHandData x) => x.BetSizingId == betSizingOption.IdShort, !Context.IsRangeResearchReport);
				valueTextBlock.WithPostflopDigramOnHover(postlopDiagramDataProxy, Context, Data.Player.Nickname, Context.NoteGroups, maxBigBlind);
				// When restrictions are applied, column 2 of bet sizing rows is left empty. The
				// board rows below have no such check.
				if (!Context.IsRestrictionsApllied)
				{
					grid.AddChild(GetPostflopDiagramCellView(isBoardsRow: false, betSizingOption.IdShort), 2, betSizingRow, 0.0, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
				}
				// The FCR cell shows folds/calls/raises with the folds opps. The BX cell shows
				// bets/checks with the checks opps. Both are skipped when there is no data or no
				// opps.
				NextHerosActionsStatData nexHerosAction = Data.StatData.BetSizingDataSet.GetNexHerosAction(betSizingOption.IdShort);
				if (nexHerosAction != null && nexHerosAction.HasOpps)
				{
					grid.AddChild(StatTextBlock("→ FCR", $"{nexHerosAction.HeroFoldsValue.ValueString}/{nexHerosAction.HeroCallsValue.ValueString}/{nexHerosAction.HeroRaisesValue.ValueString}", nexHerosAction.HeroFoldsValue.Opps), 3, betSizingRow, 0.0, 1, 1).WithMargin(8.0, 0.0, 0.0, 0.0);
					grid.AddChild(StatTextBlock("BX", $"{nexHerosAction.HeroBetsValue.ValueString}/{nexHerosAction.HeroChecksValue.ValueString}", nexHerosAction.HeroChecksValue.Opps), 4, betSizingRow, 0.0, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
				}
				betSizingRow++;
			}
		}

		private void AddBoards()
		{
			if (!ar.bnr.vgu(2292))
			{
				return;
			}
			List<int> boardGroupIds = Filter.GetBoardGroupIds();
			if (boardGroupIds.Count == 0)
			{
				return;
			}
			this.AddChild(GetHeaderTextBlock("Boards")).WithMargin(0.0, 16.0, 0.0, 0.0);
			Grid grid = new Grid().AddColumns(5);
			this.AddChild(grid).WithMargin(0.0, 8.0, 0.0, 0.0);
			int boardGroupRow = 0;
			for (int i = 0; i < boardGroupIds.Count; i++)
			{
				// Ids that resolve to no FilterGroup are skipped and take no row.
				FilterGroup entity = boardGroupIds[i].GetEntity<FilterGroup>();
				if (entity != null)
				{
					// Missing board stats fall back to an empty BoardGroupStatData rather than
					// null.
					BoardGroupStatData boardGroupStatData = Data.StatData.GetBoardGroupStatData(entity.ShortId) ?? new BoardGroupStatData();
					StatValue statValue = boardGroupStatData.StatValue;
					// A row is added only for a value that is present with nonzero cases. With
					// three ids where the middle one has zero cases, the first and third use rows
					// 0 and 1.
					if (statValue.Value.HasValue && statValue.Cases != 0)
					{
						grid.AddRows(1);
						grid.AddChild(TitleTextBlock(entity.Abbreviation), 0, boardGroupRow).AlignLeftCenter();
						grid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, boardGroupRow).AlignLeftCenter().WithMargin(8.0, 0.0, 0.0, 0.0)
							.WithPostflopDigramOnHover(Data.StatData.GetPostlopDiagramDataProxy(Filter, (PostflopCellHandData x) => x.BoardGroupId == entity.ShortId, !Context.IsRangeResearchReport), Context, Data.Nickname, Context.NoteGroups, maxBigBlind);
						grid.AddChild(GetPostflopDiagramCellView(isBoardsRow: false, 0, entity.ShortId), 2, boardGroupRow, 0.0, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
						NextHerosActionsStatData nextHerosActionsStatData = boardGroupStatData.NextHerosActionsStatData;
						if (nextHerosActionsStatData != null && nextHerosActionsStatData.HasOpps)
						{
							grid.AddChild(StatTextBlock("→ FCR", $"{nextHerosActionsStatData.HeroFoldsValue.ValueString}/{nextHerosActionsStatData.HeroCallsValue.ValueString}/{nextHerosActionsStatData.HeroRaisesValue.ValueString}", nextHerosActionsStatData.HeroFoldsValue.Opps), 3, boardGroupRow, 0.0, 1, 1).WithMargin(8.0, 0.0, 0.0, 0.0);
							grid.AddChild(StatTextBlock("BX", $"{nextHerosActionsStatData.HeroBetsValue.ValueString}/{nextHerosActionsStatData.HeroChecksValue.ValueString}", nextHerosActionsStatData.HeroChecksValue.Opps), 4, boardGroupRow, 0.0, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
						}
						boardGroupRow++;
					}
				}
			}
		}

		/// <summary>
		/// The attribute keeps the JIT from inlining this method. The constructor calls it with all
		/// defaults. Bet sizing rows pass only a sizing id and board rows only a board group id,
		/// and that id goes to PostflopDiagramViewLogical with the popup's FilterId. The root view
		/// is fixed at 300 by 20 so every diagram cell has the same size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private FrameworkElement GetPostflopDiagramCellView(bool isBoardsRow = false, int betSizingShortId = 0, int boardGroupShortId = 0)
		{
			PostflopDiagramCellContent content = new PostflopDiagramCellContent
			{
				FilterId = FilterId
			};
			PostflopDiagramViewLogical postflopDiagramViewLogical = new PostflopDiagramViewLogical(content, Data, Context, isBoardsRow, betSizingShortId, boardGroupShortId);
			FrameworkElement rootView = postflopDiagramViewLogical.GetRootView();
			rootView.Width = 300.0;
			rootView.Height = 20.0;
			return rootView;
		}

		/// <summary>
		/// Pairs the grouped hand and its group with the popup player's nickname.
		/// </summary>
		private HandViewData GetHandViewData(HandGrouped handGrouped)
		{
			return new HandViewData(handGrouped.Hand, Data.Player.Nickname, handGrouped.Group);
		}
	}
}
