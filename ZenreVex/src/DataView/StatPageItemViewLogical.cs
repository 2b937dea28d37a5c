/*
 * Builds the view for one stat page item and, inside a HUD, makes it draggable and clickable.
 * GetContentLogicalView picks a content view by the content's runtime type. When the user drags an
 * item, OnStatPageItemMoved clamps it into its parent grid and turns the pixel shift into a
 * fraction of the table client area. It then publishes that fraction on StatPageItemMovedInHud.
 * Other subscribed items with equal HudDeltaParams shift their own margins by that fraction,
 * scaled to their own table size.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gurock.SmartInspect;
using ZenreVex.Model;
using ZenreVex.Hud;
using ZenreVex.Poker;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	/// <summary>
	/// vm statistics item view
	/// </summary>
	public class StatPageItemViewLogical : BorderLogical
	{
		private readonly StatisticsViewContext _context;

        private StatPageItem _statPageItem;
        public StatPageItem StatPageItem { get => _statPageItem; set => _statPageItem = value; }

		private StatisticsViewData _data;
		public StatisticsViewData Data { get => _data; set => _data = value; }

		private HudDeltaParams _hudDeltaParams;
		public HudDeltaParams HudDeltaParams { get => _hudDeltaParams; set => _hudDeltaParams = value; }

		private int _seatInHud;
		public int SeatNmbInHud { get => _seatInHud; set => _seatInHud = value; }

		private NicknameRoom _player;
		public NicknameRoom Player { get => _player; set => _player = value; }


		/// <summary>
		/// The base view is built from the content before any field is set, which is why
		/// GetContentLogicalView is static. Only HUD items subscribe to moves from other items, and
		/// the handler runs on the UI thread.
		/// </summary>
		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
			: base(GetContentLogicalView(statPageItem.Content, data, context))
		{
			_statPageItem = statPageItem;
			_data = data;
			_context = context;
			_hudDeltaParams = hudDeltaParams;
			_player = data.Player;
			if (context.IsHud)
				Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnHudMovedByOtherHud, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
		}

		/// <summary>
		/// The logical view of a stat page item's content; content without a view gives an empty grid.
		/// </summary>
		public static FrameworkElementLogical GetContentLogicalView(Model.ProtoObject content, StatisticsViewData data, StatisticsViewContext context)
		{
			switch (content)
			{
				case StatsTable statsTable:
					return new StatsTableViewLogical(statsTable, data, context);
				case PreflopDiagramOptions preflopDiagramOptions:
					// The preflop diagram gets a clone, so WithStatData does not replace StatData
					// on the shared data object. If GameTypeStatData is null, the clone's StatData
					// becomes null.
					return new PreflopDiagramViewLogical(preflopDiagramOptions, data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(preflopDiagramOptions.FilterId)), context);
				case HandsContainer handsContainer:
					return new HandsContainerViewLogical(handsContainer, data, context);
				case NotesContainer notesContainer:
					return new NotesContainerViewLogical(notesContainer, data);
				default:
					return new GridLogical();
			}
		}

		public override FrameworkElement GetRootView()
		{
			var statForm = base.GetRootView();

			if (_context.IsHud)
            {
				// Inner popup items cannot be dragged, but they still get the click handler and
				// the background.
				if (!_context.IsInnerPopup)
				{
					MovingHelper.SetEnabled(statForm, true);
					MovingHelper.SetMoveByLeftMouse(statForm, true);
					MovingHelper.SetMoveByRightMouse(statForm, true);
					MovingHelper.SetContainerType(statForm, MovingHelper.ContainerTypes.Grid);
					// Passed as a lambda, so the HUD lock setting is read when it is invoked
					// rather than fixed when the view is built.
					MovingHelper.SetCondition(statForm, () => !ConfigHudGeneral.I.IsHudLocked);
					MovingHelper.SetPublishBoolEventContinuosly(statForm, true);
					MovingHelper.AddMovedHandler(statForm, OnStatPageItemMoved);
				}

				statForm.MouseLeftButtonDown += StatForm_MouseLeftButtonDown;
				// An almost fully transparent brush, with alpha 1 of 255, gives the border a
				// painted background that can take mouse clicks without visibly covering the
				// table.
				statForm.Cast<Border>().Background = "#01000000".ToBrush();
            }

			return statForm;
		}

        private void OnHudMovedByOtherHud(StatPageItemMovedInHudEventArgs args, FrameworkElement statForm)
        {
            // The publishing item has already moved itself, so it ignores its own event.
            if (ReferenceEquals(args.StatPageItemViewLogical, this))
                return;

            // test if not equal - it means that they are not from the same HUD
            HudDeltaParams hudDeltaParams = args.StatPageItemViewLogical.HudDeltaParams;
            if (!hudDeltaParams.Equals(HudDeltaParams))
                return;

            // With synchronisation turned off, replayer items and live-game items do not follow
            // each other's moves.
            if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && _context.IsReplayer != args.StatPageItemViewLogical._context.IsReplayer)
                return;

            // Delta is a fraction of the table size. For example, Delta.X 0.05 on an 800 px wide
            // client area shifts the margin by 40 px. Without a client area, nothing moves.
            Rect? tableClientArea = _context.TableHudManager?.GetTableClientArea();

            if (tableClientArea != null)
            {
                Size tableSize = new Size(tableClientArea.Value.Width, tableClientArea.Value.Height);
                statForm.ShiftMargin(tableSize.Width * args.Delta.X, tableSize.Height * args.Delta.Y);
            }
        }

        /// <summary>
        /// This is the overload used for the subscription. It does nothing until the root view
        /// exists.
        /// </summary>
        private void OnHudMovedByOtherHud(StatPageItemMovedInHudEventArgs args)
        {
            if (RootView != null)
                OnHudMovedByOtherHud(args, RootView);
        }

        private void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs args)
        {
            try
            {
                Border statBorder = (Border)sender;

                var statItem = (FrameworkElement)statBorder.Child;

                Rect? tableClientArea = _context.TableHudManager?.GetTableClientArea();
                var parentCanvas = statBorder.FindParent<Grid>();

                if (tableClientArea != null && parentCanvas != null)
                {
                    Size tableSize = new Size(tableClientArea.Value.Width, tableClientArea.Value.Height);
                    // Pixel movement is turned into a fraction of the table size. For example, a
                    // drag of 40 px on an 800 px wide table gives 0.05.
                    Point delta = new Point(args.Delta.X / tableSize.Width, args.Delta.Y / tableSize.Height);

                    if (statBorder.Margin.Left < 0
                        || statBorder.Margin.Top < 0
                        || statBorder.Margin.Left + statItem.ActualWidth > parentCanvas.ActualWidth
                        || statBorder.Margin.Top + statItem.ActualHeight > parentCanvas.ActualHeight)
                    {
                        Thickness oldMargin = statBorder.Margin;
                        // Each margin is clamped to the range from 0 to parent size minus item
                        // size. For example, with a parent 1000 px wide, an item 200 px wide and
                        // Left 850, Left becomes 800. The right and bottom margins are reset to 0.
                        statBorder.Margin = new Thickness(
                            Math.Min(parentCanvas.ActualWidth - statItem.ActualWidth, Math.Max(0, statBorder.Margin.Left)),
                            Math.Min(parentCanvas.ActualHeight - statItem.ActualHeight, Math.Max(0, statBorder.Margin.Top)),
                            0,
                            0);

                        // The clamp correction is added to the delta, so other HUDs copy the final
                        // displacement. For example, moving from 850 back to 800 on an 800 px
                        // table adds -0.0625.
                        delta = delta.Shift((statBorder.Margin.Left - oldMargin.Left) / tableSize.Width,
                            (statBorder.Margin.Top - oldMargin.Top) / tableSize.Height);
                    }

                    // Nothing is published unless both a table client area and a parent grid were
                    // found.
                    Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(
                        new StatPageItemMovedInHudEventArgs() { StatPageItemViewLogical = this, Delta = delta });
                }
            }
            catch (Exception ex)
			{
				// Exceptions are logged as warnings and not rethrown, so a failing drag does not
				// escape into the UI event.
				ZenreVex.Common.LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", ex, null, Level.Warning);
			}
		}

		private void StatForm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The popup's new context copies only the restrictions flag from this item's context.
			if (!HudManager.IsPopupsDisabled)
			{
				// show statistics popup
				StatisticsPopupService.ShowMainPopup(Player.Nickname, Player.Room, Data.GameTypeOption,
				 new StatisticsViewContext { IsRestrictionsApllied = _context.IsRestrictionsApllied});
			}

		}
	}
}
