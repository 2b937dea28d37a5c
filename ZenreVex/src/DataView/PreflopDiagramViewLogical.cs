/*
 * Builds a preflop hand diagram for one player and filter, drawn as a square of 13 cell widths,
 * and opens a hand-list popup when a cell is hovered. The constructor resolves the diagram size
 * and fills Cells from the filter's preflop data proxy. GetRootView then hands that same Cells
 * list to the drawing element. AddChild, RemoveChild and GetChildrenViews walk the element tree
 * that GetRootView builds, so they must change together with it. Hovering opens a popup that is
 * linked through PopupTreeHelper, and the static mouse-leave handler uses those links to decide
 * which popups to close.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ClientServerCommon;
using ZenreVex.Hud;
using System.Runtime.CompilerServices;
using ZenreVex.Database;
using ZenreVex.Config;
using MaterialDalronexDesign;
using System.Windows.Input;
using ZenreVex.DataModel;

// ReSharper disable once CheckNamespace
namespace ZenreVex.DataView
{
    public class PreflopDiagramViewLogical : GridLogical
    {
        readonly PreflopDiagramOptions renderOptions;
        readonly StatisticsViewData statViewData;
        readonly StatisticsViewContext statViewContext;

        /// <summary>
        /// Set from vsHero and passed as the first argument to GetDataProxy.
        /// </summary>
        readonly bool needAreaBorders;
        readonly int additionalRaiseTypeN;

        /// <summary>
        /// True draws only raise hands and false only call hands. When it is null, LoadCellData
        /// fills it from the filter once, and later reloads keep that value.
        /// </summary>
        bool? IsLastPlayerAction;
        /// <summary>
        /// Range mask from preflopRange, forwarded unchanged to GetDataProxy; it may be null.
        /// </summary>
        readonly bool[] displayCallRaiseHundsType;
        PreflopDiagramSize diagramSize;

        List<PreflopDiagramCellRenderData> Cells;

        //locate as static
        public static BrushCache PreflopDiagramBrushCache = new BrushCache();

        /// <param name="isRaiseDiagram">Raise (true) or call (false) range only; null takes it from the filter's last action. alternativeOption is its other name.</param>
        /// <param name="showRake">Kept for callers; the diagram shows no rake.</param>
        public PreflopDiagramViewLogical(PreflopDiagramOptions renderOptions, StatisticsViewData statViewData, StatisticsViewContext statViewContext,
            bool vsHero = false, int betSizingId = 0, bool? isRaiseDiagram = null, bool[] preflopRange = null, bool showRake = true, bool? alternativeOption = null)
        {
            this.renderOptions = renderOptions;
            this.statViewData = statViewData;
            this.statViewContext = statViewContext;
            needAreaBorders = vsHero;
            additionalRaiseTypeN = betSizingId;
            displayCallRaiseHundsType = preflopRange;
            // isRaiseDiagram wins whenever it is non-null; alternativeOption is used only when
            // isRaiseDiagram is null.
            IsLastPlayerAction = isRaiseDiagram ?? alternativeOption;
            // An unknown SizeId falls back to the smallest allowed size, so diagramSize is never
            // null after this.
            diagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(renderOptions.SizeId) ?? PreflopDiagramAllowedSizes.GetMinSize();
            Cells = new List<PreflopDiagramCellRenderData>();
            // Cells must be filled before GetRootView, because the drawing element receives this
            // list.
            LoadCellData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckForUpdateData()
        {
            // If any link in the chain is null, lastHandId is null and the method returns without
            // touching Cells.
            int? lastHandId = statViewData.GameTypeStatData?.GetStatData(renderOptions.FilterId)?.PreflopDiagramData?.PreflopCellDatas?.LastOrDefault().HandId;
            if (!lastHandId.HasValue)
                return;

            // Only rebuild when the newest hand does not yet belong to a drawn cell; a hand id of 0
            // never triggers a reload.
            if (lastHandId.Value != 0 && !Cells.Any(x => x.CallHands.Contains(lastHandId.Value) || x.RaiseHands.Contains(lastHandId.Value)))
            {
                // Cells is cleared and refilled in place rather than replaced, so the list
                // instance handed to the drawing element stays the same.
                RequiresUpdate = true;
                Cells.Clear();
                LoadCellData();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadCellData()
        {
            // The third argument is false only for range research reports. When no data proxy
            // exists, Cells stays empty and the diagram draws no cells.
            var dataProxy = statViewData.GameTypeStatData?.GetStatData(renderOptions.FilterId)?.GetPreflopDiagramData()?.GetDataProxy(needAreaBorders, additionalRaiseTypeN, !statViewContext.IsRangeResearchReport, displayCallRaiseHundsType);
            if (dataProxy is null) return;
            Filter filter = renderOptions.FilterId.GetEntity<Filter>();
            if (filter is null) return;

            // Decides between one combined cell set with both call and raise hands, or a
            // single-action set.
            var needingAddIntoDataStatsSeparately = NeedDisplayingStatsSeparately(statViewContext, renderOptions, filter);

            if (IsLastPlayerAction is null) IsLastPlayerAction = filter.IsLastPlayersActionRaise();

            if (needingAddIntoDataStatsSeparately)
            {
                var freqAvgCalling = GetAverageFrequency(dataProxy.CallHands);
                var freqAvgRaising = GetAverageFrequency(dataProxy.RaiseHands);

                // One cell per hand key that appears in either dictionary, so a key with only call
                // hands or only raise hands still gets a cell. Each cell receives both averages
                // and the resolved action flag.
                foreach (var byteKey in dataProxy.CallHands.Select(x => x.Key).Union(dataProxy.RaiseHands.Select(x => x.Key)).Distinct())
                    Cells.Add(new PreflopDiagramCellRenderData(byteKey, dataProxy.GetHands(true, byteKey), dataProxy.GetHands(false, byteKey), freqAvgCalling, freqAvgRaising,
                                    IsLastPlayerAction.Value, statViewData.Player, true, diagramSize, null));
                return;
            }
            // Single-action mode. Only the chosen dictionary is read, the other hand list is an
            // empty list, and the other average is 0.
            if (IsLastPlayerAction.Value)
            {
                var freqAvgRaising = GetAverageFrequency(dataProxy.RaiseHands);
                foreach (var raiseHandsPerRange in dataProxy.RaiseHands)
                    Cells.Add(new PreflopDiagramCellRenderData(raiseHandsPerRange.Key, raiseHandsPerRange.Value, new List<int>(), 0, freqAvgRaising, true, statViewData.Player, false, diagramSize, null));
            }
            else
            {
                var freqAvgCalling = GetAverageFrequency(dataProxy.CallHands);
                foreach (var callHandsPerRange in dataProxy.CallHands)
                    Cells.Add(new PreflopDiagramCellRenderData(callHandsPerRange.Key, new List<int>(), callHandsPerRange.Value, freqAvgCalling, 0, false, statViewData.Player, false, diagramSize, null));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        double GetAverageFrequency(Dictionary<byte, List<int>> hands)
        {
            // Average over keys of hand count divided by cell weight. For example, keys with 6
            // hands at weight 6 and 2 hands at weight 4 give (1 + 0.5) / 2 = 0.75. An empty
            // dictionary divides 0.0 by 0 and yields NaN.
            return hands.Sum(x => (double)x.Value.Count / PreflopDiagramHelper.GetCellWeight(x.Key)) / hands.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool NeedDisplayingStatsSeparately(StatisticsViewContext context, PreflopDiagramOptions options, Filter filter)
        {
            // Each view context has its own config switch. When the switch for the current context
            // is off, the combined view is refused whatever the filter says.
            if (context.IsHud && !Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD)
                return false;
            if (context.IsMainPopup && !Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups)
                return false;
            if (context.IsStatsPopup && !Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo)
                return false;
            // Otherwise the filter's BuildSecondDiagram flag decides; a null filter also counts as
            // combined.
            if (filter is null || filter.BuildSecondDiagram)
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // The passed view is ignored and a whole new tree is built.
            return GetRootView();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            var grid = new SimpleGrid()
            {
                Width = diagramSize.Edge,
                Height = diagramSize.Edge,
                Background = PreflopDiagramBrushProvider.GetBackgroundBrush(renderOptions.SizeId)
            };

            // Each cell is drawn Edge / 13 wide; for example, an edge of 260 gives cells 20 wide.
            var prefDiaRenderElement = new PreflopDiagramDataRendered(Cells, diagramSize.Edge / 13, PreflopDiagramBrushCache, diagramSize);
            DrawnElementMouseEvents.SetEnabled(prefDiaRenderElement, true);
            // Hover events report the drawn cell under the mouse, and DiagramOnMouseHoverElement
            // reads it as that cell's hand id list.
            DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(prefDiaRenderElement, DiagramOnMouseHoverElement);
            prefDiaRenderElement.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
            grid.Children.Add(prefDiaRenderElement);


            // Overlay that spans the grid with the foreground brush. It is not hit-test visible,
            // so the mouse still reaches the drawing element underneath.
            var highlitedBorderedCell = new System.Windows.Shapes.Rectangle()
            {
                Fill = PreflopDiagramBrushProvider.GetForegroundBrush(diagramSize.Id),
                IsHitTestVisible = false
            };

            if (diagramSize.ShowCardMarkers)
            {
                // With card markers, the overlay is pulled 10 units up and left past the grid
                // edge.
                highlitedBorderedCell.Margin = new Thickness(-10, -10, 0, 0);
            }
            grid.Children.Add(highlitedBorderedCell);

            // A non-zero corner radius wraps the grid as SimpleGrid, then ClippingBorder, then the
            // inner grid. The child-management methods below test the same condition to find the
            // inner grid.
            if (!diagramSize.CornerRadius.IsAlmostZero())
            {
                ClippingBorder border = new ClippingBorder()
                {
                    CornerRadius = new CornerRadius(diagramSize.CornerRadius),
                    Child = grid
                };

                return new SimpleGrid() { Children = { border } };
            }

            // RootView is assigned here only on the square-corner path; the rounded path above
            // returns the wrapper without assigning it.
            RootView = grid;

            return grid;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                // In the square case the root itself is the grid that holds the diagram.
                rootView.Cast<SimpleGrid>().Children.Add(child);
            }
            else
            {
                ((SimpleGrid)((Border)((SimpleGrid)rootView).Children[0]).Child).Children.Add(child);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                // Only the drawing element is yielded, because it was the first child added to the
                // diagram grid; the overlay and any added children are not returned.
                yield return rootView.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
            }
            else
            {
                yield return ((SimpleGrid)((Border)((SimpleGrid)rootView).Children[0]).Child).Children[0].Cast<FrameworkElement>();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (diagramSize.CornerRadius.IsAlmostZero())
            {
                rootView.Cast<SimpleGrid>().Children.Remove(child);
            }
            else
            {
                ((SimpleGrid)((Border)((SimpleGrid)rootView).Children[0]).Child).Children.Remove(child);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DiagramOnMouseHoverElement(object sender, DrawnElementEventArgs args)
        {
            var element = (UIElement)sender;

            // HUD diagrams open no popup while HUD popups are globally disabled.
            if (statViewContext.IsHud && HudManager.IsPopupsDisabled)
                return;
            var handId = args.DrawnElement.Cast<List<int>>();
            // Popups already open for this element are closed first, so only one hand list per
            // diagram stays open.
            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);          
            var child = new PopupWindow(5, 5)
            {
                Content = new HandListView(statViewContext.IsRangeResearchReport ? handId.Take(30).ToHandsFromDatabase(true, true) : handId.ToHandsFromDatabase(true, true), statViewContext.IsHerosStatisticsMode ? statViewContext.HeroName : statViewData.Nickname, null, statViewContext.NoteGroups, this.renderOptions.FilterId)
            }.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick().ToPinOnMoved(true).ToCloseOnLeftClick(true, null);
            // These links let OnPopupWidnowMouseLeave find the popup's tree, its source element
            // and the exact cell that opened it.
            PopupTreeHelper.SetGuid(element, child);
            PopupTreeHelper.SetParentElement(child, element);
            PopupTreeHelper.SetChildPopupWindow(element, child);
            PopupTreeHelper.SetParentDrawnElement(child, args.DrawnElement);

            Window parentRoot = element.FindParentWindow();
            // The popup is also registered on the window that hosts the diagram, so closing that
            // window's child popups reaches it.
            if (parentRoot is not null)
                PopupTreeHelper.SetChildPopupWindow(parentRoot, child);

            child.Show();
            // The leave handler is attached after Show and only to this popup.
            child.MouseLeave += OnPopupWidnowMouseLeave;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
        {
            var window = (PopupWindow)sender;

            var guid = PopupTreeHelper.GetGuid(window);
            var element = HitTestHelper.GetElementUnderMouse();
            // When nothing is under the mouse, the whole popup tree for this guid is closed.
            if (element is null)
            {
                PopupTreeHelper.ClosePopupsTree(guid);
                return;
            }

            if (Equals(element, PopupTreeHelper.GetParentElement(window)))
            {
                // When the mouse is back over the same cell that opened the popup, the popup stays
                // open; any other cell of that diagram closes the element's popups.
                if (element.Cast<IDrawnElementsHitTester>().GetHitedDrawnElement(e.GetPosition(element)) == PopupTreeHelper.GetParentDrawnElement(window))
                    return;

                PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);
                return;
            }

            Window mouseOverWindow =  element.FindParentWindow();
            if (mouseOverWindow is not null) 
            {
                // When the mouse is over some other window, only that window's child popups are
                // closed and the window itself stays. Without a window, the whole tree is closed.
                PopupTreeHelper.CloseAllChildPopups(mouseOverWindow);
            }
            else
            {
                PopupTreeHelper.ClosePopupsTree(guid);
            }
        }
    }
}
