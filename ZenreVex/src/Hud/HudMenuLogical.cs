/*
 * Builds the draggable HUD menu for a table and keeps the menus of matching tables moving
 * together. GetRootView creates the view with its view model and wires up drag handling. When the
 * user drags the menu, OnRootMoved turns the pixel delta into a fraction of the enclosing Grid's
 * size and publishes it on the HudMenuMoved event. Every instance receives that event on the UI
 * thread. If the event comes from a different menu with equal HudDeltaParams, the instance shifts
 * its own view by the same fraction of its own container. Menus therefore keep matching relative
 * positions on tables of different sizes.
 */
using System.Runtime.CompilerServices;
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Windows.Controls;

namespace ZenreVex.Hud
{
    public class HudMenuLogical : FrameworkElementLogical
    {
        public GameTypeOption GameType { get; set; }
        public int HudProfileId { get; set; }
        public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

        public HudDeltaParams HudDeltaParams { get; set; }

        public IntPtr TableHwnd { get; set; }

        public bool IsReplayer { get; set; }

        public HudMenuLogical()
        {
            // Menus of other tables with the same HudDeltaParams follow this one's moves.
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(HandleMenuMoved, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // The background brush has alpha 1 of 255, so it is practically invisible. Because it
            // is painted, WPF still hit-tests the whole menu area for dragging.
            var menuView = new HudMenuView()
            {
                DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
                Background = "#01000000".ToBrush()
            };

            MovingHelper.SetEnabled(menuView, true);
            MovingHelper.SetContainerType(menuView, MovingHelper.ContainerTypes.Regular);
            MovingHelper.SetMoveByLeftMouse(menuView, true);
            // Re-evaluated by the helper, so the HUD menu's Lock stops dragging.
            MovingHelper.SetCondition(menuView, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetSubsribeOnPreviewEvents(menuView, true);
            MovingHelper.SetAllowCaptureMouse(menuView, false);
            MovingHelper.SetPublishBoolEventContinuosly(menuView, true);
            MovingHelper.AddMovedHandler(menuView, OnRootMoved);

            return menuView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRootMoved(object sender, MovingHelper.MovedEventArgs e)
        {
            var parent = ((UIElement)sender).FindParent<Grid>();

            // For example, a 30 px drag across a 600 px wide Grid gives X = 0.05, and a receiving
            // menu in an 800 px Grid then moves 40 px.
            var point = new Point(e.Delta.X / parent.ActualWidth, e.Delta.Y / parent.ActualHeight);

            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs
            {
                HudMenuLogical = this,
                Delta = point
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMenuMoved(HudMenuMovedEventArgs args)
        {
            var hudDeltaParams = args.HudMenuLogical.HudDeltaParams;
            if (!hudDeltaParams.Equals(HudDeltaParams))
            {
                return;
            }

            if (args.HudMenuLogical == this)
                return;

            // Replayer menus and live-table menus follow each other only when the replayer sync
            // setting is on.
            if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && IsReplayer != args.HudMenuLogical.IsReplayer)
                return;

            // If RootView does not exist yet or is not inside a Grid, the move is ignored.
            var container = RootView?.FindParent<Grid>();
            if (container != null)
            {
                RootView.ShiftMargin(container.ActualWidth * args.Delta.X, container.ActualHeight * args.Delta.Y);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleMenuMoved(HudMenuMovedEventArgs args)
        {
            if (args.HudMenuLogical != this)
            {
                OnMenuMoved(args);
            }
        }
    }

    public partial class HudMenuView : UserControl
    {
        public HudMenuView()
        {
            InitializeComponent();
        }
    }
}
