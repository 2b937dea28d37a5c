/*
 * Builds popup windows for statistics cells. One popup is picked by whether the cell's filter is
 * preflop. The other is assigned by id, looked up first as a popup profile and then as a stat page
 * inside any profile. AssignPopupOnClick opens that assigned popup on a left click. When nothing
 * can be built the methods return null or do nothing.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public static class StatsTableCellPopupHelper
	{
		public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			// The context is cloned before IsStatsPopup is set, so the caller's context keeps its
			// own flag.
			context = context.Clone();
			context.IsStatsPopup = true;

			if (data.StatData == null)
				return null;

			Filter filter = statCellContent.EntityId.GetFilter();

			if (filter is null)
				return null;

			// Both branches wrap and chain the view in the same way and differ only in using the
			// preflop or the postflop view.
			if (filter.IsPreflopFilter())
				return new PopupWithDescriptionWindow(
					new PreflopStatPopupView(statCellContent.EntityId, data, context)
					{
						Margin = new Thickness(8)
					}
					.PackedIntoDarkScrollViewer(false)
					.WithMargin(-8, -8, -8, -8),
					filter.GetDescriptionView()
				)
				.ReduceHeightToFitWorkingArea()
				.ToMoveWindowByLeftMouse()
				.ToPinOnMoved(true)
				.ToPinOnRightClick()
				.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
				.ToCloseOnLeftClick();
			else
				return new PopupWithDescriptionWindow(
					new PostflopStatPopupView(statCellContent.EntityId, data, context)
					{
						Margin = new Thickness(8)
					}
					.PackedIntoDarkScrollViewer(false)
					.WithMargin(-8, -8, -8, -8),
					filter?.GetDescriptionView()
				)
				.ReduceHeightToFitWorkingArea()
				.ToMoveWindowByLeftMouse()
				.ToPinOnMoved(true)
				.ToPinOnRightClick()
				.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
				.ToCloseOnLeftClick();
		}

		public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data, StatisticsViewContext context)
		{
			PopupViewLogical popupView = null;

			PopupProfile popupProfile = popupOnHoverId.GetEntity<PopupProfile>();

			if (popupProfile?.Popup != null)
				popupView = new PopupViewLogical(popupProfile.Popup, data, context);
			else
			{
				// No profile with this id has a popup, so the id is tried as a stat page id.
				// Profiles without a popup are skipped, and the first matching page becomes a
				// one-page popup.
				StatPage statPage = Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany((x) => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()).FirstOrDefault(
					(x) => x.Id == popupOnHoverId);

				if (statPage != null)
					popupView = new PopupViewLogical(new Popup(new[] { statPage }), data, context);
			}

			if (popupView == null)
				return null;

			var popupWindow = new PopupWindow(0, 0).ToMoveWindowByLeftMouse().ToPinOnMouseClick();

			var view = new BorderLogical(popupView);

			FrameworkElement rootView = view.GetRootView();

			// The root view and its logical view are linked both ways before the popup is
			// initialised from them.
			ManualTreeHelper.SetLogicalView(rootView, view);
			view.RootView = rootView;

			popupWindow.Content = rootView;
			ManualPopupHelper.InitializePopup(rootView, view, popupView);

			// Enables note saving in this window for the data's player.
			SaveNotesInWindowHelper.SetEnabled(popupWindow, true);
			SaveNotesInWindowHelper.SetInstance(popupWindow, new SaveNotesInWindowHelper(popupWindow));
			SaveNotesInWindowHelper.SetPlayer(popupWindow, data.Player);

			return popupWindow
				.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
				.ToCloseOnRightClick()
				.ToCloseOnLeftClick();
		}

		public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId, StatisticsViewData data, StatisticsViewContext context)
		{
			el.MouseLeftButtonDown += (s, e) =>
			{
				// In the HUD, clicks do nothing while popups are disabled.
				if (context.IsHud && HudManager.IsPopupsDisabled)
					return;

				var window = GetAssignedPopupWindow(assignedPopupId, data, context);

				if (window == null)
					return;

				// A new window is built on each click, then reconfigured: pinning by click or by
				// move gets false, and moving by the right mouse gets true.
				window.ToPinOnMouseClick(false)
					.ToPinOnMoved(false)
					.ToMoveByRightMouse(true)
					.ToMoveWindowByLeftMouse()
					.ToCloseOnRightClick()
					.ToCloseOnLeftClick();

				window.Show();

				// Marks the click handled so that parent elements' handlers do not also react to
				// it.
				e.Handled = true;
			};
		}
	}
}
