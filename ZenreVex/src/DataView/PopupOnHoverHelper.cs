/*
 * Extension methods that attach hover-triggered popup windows to WPF elements. Each method
 * registers a PopupTreeController on the element. The controller gets a factory lambda that builds
 * a PopupWindow around one view, and a hover delay chosen by whether the caller is a HUD. The
 * window is set up through fluent calls for dragging with the left mouse, pinning and closing.
 * Every method returns the element itself, so the calls can be chained in a builder expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public static class PopupOnHoverHelper
    {
        public static T WithPreflopDiagramOnHover<T>(this T el, PreflopDiagramOptions diagram, StatisticsViewData data, StatisticsViewContext context, bool vsHero = false, int betSizingId = 0, bool? isRaiseDiagram = null, double dx = -1, double dy = -1, bool[] preflopRange = null) where T : UIElement
        {
            // No popup is registered while restrictions apply to the context, but the element is
            // still returned unchanged.
            if (!context.IsRestrictionsApllied)
                new PopupTreeController(el, () =>
                    new PopupWindow(dx, dy) {Content = new PreflopDiagramViewLogical(diagram, data, context, vsHero, betSizingId, isRaiseDiagram, preflopRange).GetRootView().PackedIntoDarkScrollViewer(false)}
                        .ToMoveWindowByLeftMouse(true)
                        .ToPinOnRightClick()
                        .ToCloseOnLeftClick(),
                    ConfigStatsPopupGeneral.HoverDelay(context.IsHud));
            return el;
        }
        
        public static T WithPostflopDigramOnHover<T>(this T el, PostflopDiagramDataProxy data, StatisticsViewContext context, string heroname, 
            IEnumerable<NoteGroup> noteGroups, int filterId, IEnumerable<HandGrouped> handsGrouped = null) where T : UIElement
        {
            // A null data proxy means no popup at all. A non-null proxy defers building the large
            // view until the factory is called.
            if (data != null)
                new PopupTreeController(el, () =>
                    new PopupWindow(5, 5) 
                    {
                        Content = new PostflopDiagramLargeView(
                            data, heroname, noteGroups, context, handsGrouped?.NotNull().Select(x => new HandViewData(x.Hand, heroname, x.Group)), filterId).PackedIntoDarkScrollViewer(false)}
                        .ReduceHeightToFitWorkingArea()
                        .ToMoveWindowByLeftMouse(true)
                        .ToCloseOnLeftClick()
                        .ToPinOnRightClick(),
                    ConfigStatsPopupGeneral.HoverDelay(context.IsHud)
                );
            return el;
        }
        public static T WithHandListOnHover<T>(this T el, IEnumerable<Hand> hands, string heroname, 
            FilterGroup filterGroup = null, IEnumerable<NoteGroup> groupsForNotes = null, bool isHud = false, 
            Action onClosed = null, Action onLoaded = null, int filterId = 0) where T : UIElement
        {
            if (hands != null)
                new PopupTreeController(el, () =>
                {
                    Window newWindow;
                    newWindow = new PopupWindow(5, 5) {Content = new HandListView(hands, heroname, filterGroup, groupsForNotes, filterId).PackedIntoDarkScrollViewer(false)}
                        .ReduceHeightToFitWorkingArea()
                        .ToMoveWindowByLeftMouse(true)
                        .ToPinOnRightClick()
                        .ToPinOnMoved(needCloseOnEscape:true)
                        .ToCloseOnLeftClick();
                    // Handlers are attached to each newly built window, so every popup instance
                    // reports its own load and close to the caller.
                    if (onClosed != null)
                        newWindow.Closed += (s, e) => onClosed();
                    if (onLoaded != null)
                        newWindow.Loaded += (s, e)=> onLoaded();
                    return newWindow;
                }, ConfigStatsPopupGeneral.HoverDelay(isHud));
            return el;
        }
        public static T WithPopupOnHover<T>(this T el, FrameworkElement contentView, bool isHud) where T : FrameworkElement
        {
            new PopupTreeController(el, () =>
            {
                // A WPF element can have only one logical parent. The same contentView is reused
                // each time this factory runs, so it is first removed from any ContentControl that
                // still holds it, such as an earlier popup window.
                if (contentView.Parent is System.Windows.Controls.ContentControl previousOwner)
                    previousOwner.Content = null;
                return new PopupWindow(5, 5) {Content = contentView}
                    .ReduceHeightToFitWorkingArea()
                    .ToMoveWindowByLeftMouse(true)
                    .ToPinOnRightClick()
                    .ToPinOnMoved(needCloseOnEscape:true)
                    .ToCloseOnLeftClick();
            }, ConfigStatsPopupGeneral.HoverDelay(isHud));
            return el;
        }
    }
}
