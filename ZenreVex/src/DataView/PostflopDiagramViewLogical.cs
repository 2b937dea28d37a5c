/*
 * Builds the postflop diagram for one filter in a statistics view. The constructor asks StatData
 * for the diagram data, with each hand passed through _FilterPreviewStatistics. It then appends
 * one PostflopDiagramCellRenderData to Cells for every group that has hands, and optionally
 * computes a weak-hands percentage. GetRootView wraps a rendered view in a clipped border and
 * collapses it when no bar has hands. Hovering a bar opens a popup window listing that group's
 * hands, using data fetched again through _GetDiagramDataProxy.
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
using MaterialDalronexDesign;
using ZenreVex.Hud;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        private readonly PostflopDiagramCellContent _content;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;
        private readonly bool _displaySpotByChosenGametype;
        private readonly int _selectedBetSizingId;
        private readonly int _selectedBoardGroupId;

        /// <summary>
        /// The brush cache is static, so it is shared by every diagram instance.
        /// </summary>
        public static BrushCache PostflopDigramBrushCache = new BrushCache();
        public const double MinWidthPerCell = 25;
        public const double MinHeightPerCell = 15;

        public double MinWidth;
        public double MinHeight;
        public List<PostflopDiagramCellRenderData> Cells;
        public bool ShowWeakHandsPercent;
        public int WeakHandsPercent;

        public PostflopDiagramViewLogical(PostflopDiagramCellContent content, StatisticsViewData data, StatisticsViewContext context,
            bool displaySpotByChosenGametype = false, int selectedBetSizingId = 0, int selectedBoardGroupId = 0)
        {
            _content = content;
            _data = data;
            _context = context;
            _displaySpotByChosenGametype = displaySpotByChosenGametype;
            _selectedBetSizingId = selectedBetSizingId;
            _selectedBoardGroupId = selectedBoardGroupId;
            Cells = new List<PostflopDiagramCellRenderData>();
            _HandleViewChanged();
        }

        void _InitCells()
        {
            Cells.Clear();
            _HandleViewChanged();
            RequiresUpdate = true;
        }

        void _HandleViewChanged()
        {
            var previewStats = _GetDiagramDataProxy(_content.FilterId);
            // A null proxy means the filter or StatData is missing. A zero TotalHands would make
            // every bar's percent and width divide by zero, so both cases leave Cells empty.
            if (previewStats != null && previewStats.TotalHands != 0)
            {
                foreach (var cevllStat in previewStats.ListCellDataProxies.Where(c => c.HitedHandsCount > 0))
                {
                    // Cells is passed while it is still growing, so each new bar's start point is
                    // the sum of the widths added before it.
                    Cells.Add(new PostflopDiagramCellRenderData(_content, cevllStat, previewStats, Cells));
                }

                ShowWeakHandsPercent = _content.IsOptionsPersonal ? _content.ShowWeakHandsPercent : ConfigPostflopDiagram.I.ShowWeakHandsPercent;
                if (ShowWeakHandsPercent)
                {
                    // Example: weak groups with 15 and 10 hands out of 200 give 12.5. Math.Round's
                    // default to-even rounding turns that into 12.
                    WeakHandsPercent = (int) Math.Round((previewStats.ListCellDataProxies
                        .Where(c => c.FilterGroup.IsWeak).Sum(c => c.HitedHandsCount) * 100d) / previewStats.TotalHands);
                }
            }
        }

        PostflopDiagramDataProxy _GetDiagramDataProxy(int filterId)
        {
            Filter filter = filterId.GetEntity<Filter>();

            if (filter == null)
                return null;

            if (_data.StatData == null)
                return null;

            // _FilterPreviewStatistics is handed over as the per-hand predicate, so the current
            // gametype, bet-sizing and board-group selections shape the totals.
            return _data.StatData.GetPostlopDiagramDataProxy(filter, _FilterPreviewStatistics, !_context.IsRangeResearchReport);
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // The passed view is ignored and a new one is built each time.
            return GetRootView();
        }

        public override FrameworkElement GetRootView()
        {
            PostflopDiagramViewRendered view = this.SetProperties(new PostflopDiagramViewRendered(this, PostflopDigramBrushCache));
            view.MinHeight = MinHeight;
            view.MinWidth = MinWidth;

            if (!_content.IsVertical)
                view.Height = 16;

            ClippingBorder cb = new ClippingBorder();
            cb.Padding = new Thickness(4, 2, 4, 2);
            cb.CornerRadius = new CornerRadius(3);
            cb.Child = view;

            // The view is hidden when no bar would be drawn.
            if (Cells.Count == 0 || !Cells.Any(c => c.HandsCount > 0))
            {
                cb.Visibility = Visibility.Collapsed;
            }

            view.SetEnabled(true);
            view.AddMouseHoverDrawnElementHandler((sender, e) =>
                {
                    UIElement a_sender = (UIElement) sender;

                    // In a HUD with popups disabled, hovering does nothing.
                    if (_context.IsHud && HudManager.IsPopupsDisabled)
                        return;

                    PostflopDiagramCellRenderData data = e.DrawnElement.Cast<PostflopDiagramCellRenderData>();
                    // The proxy is fetched again with the same filter and predicate, and only the
                    // hovered bar's group's hands are listed.
                    PostflopDiagramDataProxy diagramProxy = _GetDiagramDataProxy(_content.FilterId);

                    // Any popups already open under the parent window are closed before the new
                    // one opens.
                    a_sender.CloseAllChildPopupsOfParentWindow();

                    Window window =
                        new PopupWindow(5, 5)
                        {
                            Content = new PostflopDiagramLargeView(diagramProxy,
                                    _context.IsHud ? _context.HeroName : _data.Nickname,
                                    _context.NoteGroups, _context,
                                    diagramProxy.GetHandsForGroup(data.FilterGroupId).Select(_GroupedToHand), _content.FilterId)
                        }.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnRightClick().ToPinOnMoved().ToCloseOnLeftClick();

                    // The popup is linked to its sender, to the hovered drawn element and to the
                    // parent window so popup-tree helpers can find and close it later.
                    a_sender.SetGuid(window);

                    window.SetParentElement(a_sender);
                    a_sender.SetChildPopupWindow(window);

                    window.SetParentDrawnElement(e.DrawnElement);
                    Window parentWindow = a_sender.FindParentWindow();
                    if (parentWindow != null)
                        parentWindow.SetChildPopupWindow(window);

                    window.Show();

                    // The preflop diagram's mouse-leave handler is reused for this popup.
                    window.MouseLeave += PreflopDiagramViewLogical.OnPopupWidnowMouseLeave;
                });

            view.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
            return cb;
        }

        public override string ToString()
        {
            Filter filter = _content.FilterId.GetEntity<Filter>();
            // Produces debug text that holds the filter name, or "null", followed by each bar's
            // Percents.
            return $"PD[{(filter != null ? filter.Name : "null")}][{Cells.AggregateToStr(c => c.Percents + " ").CutLastChar()}]";
        }

        bool _FilterPreviewStatistics(PostflopCellHandData cellProxy)
        {
            // Hands not played against the hero are dropped only when the chosen-gametype spot is
            // displayed.
            if (_displaySpotByChosenGametype && !cellProxy.VsHero)
                return false;

            // A zero id means "any". For example, with a selected bet sizing of 3, a hand with
            // sizing 2 is rejected.
            if (_selectedBetSizingId != 0 && cellProxy.BetSizingId != _selectedBetSizingId)
                return false;

            if (_selectedBoardGroupId != 0)
            {
                // When a board group is selected, the result depends only on matching it.
                return cellProxy.BoardGroupId == _selectedBoardGroupId;
            }

            return true;
        }

        private HandViewData _GroupedToHand(HandList.HandGrouped handGrouped)
        {
            // In hero statistics mode the name comes from the hand's own hero player, which may be
            // null; otherwise the viewed player's nickname is used.
            return new HandViewData(handGrouped.Hand,
                _context.IsHerosStatisticsMode
                    ? handGrouped.Hand.HeroPlayerByConfig?.Nickname
                    : _data.Nickname, handGrouped.Group);
        }
    }
}
