/*
 * Places a WPF HUD over one table window and keeps it in step with that window. Create wraps the
 * visual tree built from a HudViewLogical in a Grid, asks HudBaseController to host that Grid over
 * the table's HWND as an HwndSource, sizes it, and subscribes to the controller's size, move and
 * close events. OnNewHandReceived rebuilds the tree for a new hand, while OnHandUpdate refreshes
 * the existing tree. Resize events run SetHudViewSize, which sizes and optionally scales the
 * wrapper and then calls SetHudController to move the hosting window; move events run
 * SetHudController alone. Until Create sets IsHudCreated, the hand and positioning methods return
 * without doing anything.
 */
using HudBase;
using Common;
using ZenreVex.Config;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using static Gurock.SmartInspect.Level;
using Size = System.Windows.Size;
using ZenreVex.Common;
using System.Windows.Threading;
using ZenreVex.DataView;
using MaterialDalronexDesign;

namespace ZenreVex.Hud
{
    public class TableHudViewManager : IDisposable

    {

        #region private members

        /// <summary>
        /// Supplied by Create; every logging call below assumes Create has already run.
        /// </summary>
        private SessionAdvanced Log;

        private FrameworkElement hudView; // converted from hudViewLogical

        /// <summary>
        /// Copied from hudData in Create and compared with the handle each HudBaseController event
        /// reports, so this manager reacts only to its own table.
        /// </summary>
        public IntPtr TableHwnd;

        /// <summary>
        /// Replaced on each new hand; SetHudViewSize and SetHudController read its HandSource to
        /// decide whether to apply the replayer correction.
        /// </summary>
        private HudData hudData;

        /// <summary>
        /// The tree is refreshed through this object by OnHandUpdate, and a resize without scaling
        /// passes it the new table size.
        /// </summary>
        private HudViewLogical hudViewLogical;

        #endregion private members

        #region public members

        /// <summary>
        /// Returned by HudBaseController when the wrapper is shown; SetHudController moves the
        /// window behind its Handle, and Dispose releases it.
        /// </summary>
        public HwndSource HwndSource;

        /// <summary>
        /// Set only when that HwndSource came back with a non-zero handle; otherwise the hand and
        /// positioning methods return early.
        /// </summary>
        public bool IsHudCreated; // true between Create and Dispose.

        #endregion public members

        // to handle window resizing:
        private Grid hudViewAreaWrapper;

        /// <summary>
        /// Fetched from Workflow when the instance is constructed; its events drive the resize,
        /// move and close handlers.
        /// </summary>
        public HudBaseController HudBaseController = Workflow.Get<HudBaseController>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
        {
            Stopwatch sw = Stopwatch.StartNew();

            if (hudViewLogical == null)
                throw new ArgumentNullException(nameof(hudViewLogical));

            if (hudData == null)
                throw new ArgumentNullException(nameof(hudData));

            // A zero table handle is rejected with ArgumentNullException as well, since there
            // would be no window to position over.
            if (hudData.TableHwnd == IntPtr.Zero)
                throw new ArgumentNullException(nameof(TableHwnd));

            Log = log;

            Log.EnterMethod("TableHudView.ctstr, gamenumber=" + hudData.Hand.GameNumber +
                (hudData.DynamicMessage != null ? ", #" + hudData.DynamicMessage.IndexOverall : ""));

            TableHwnd = hudData.TableHwnd;

            this.hudData = hudData;
            this.hudViewLogical = hudViewLogical;

            // window area with resizing:
            // ########################################################
            hudViewAreaWrapper = new Grid();

            // logical view content:
            hudView = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);
            hudViewAreaWrapper.Children.Add(hudView);

            // Replayer views get the shadow margin as an inset, the same constant
            // CorrectClientAreaForReplayer takes off the replayer's client area.
            if (hudData.HandSource == HandSources.Replayer)
                hudView.Margin = new Thickness(MaterialWindow.ShadowMarginShift);

            hudView.HorizontalAlignment = HorizontalAlignment.Stretch;
            hudView.VerticalAlignment = VerticalAlignment.Stretch;
            // ########################################################

            HwndSource = HudBaseController.ShowHudBaseOnWindow(
                hudData.TableHwnd,
                hudViewAreaWrapper,
                ConfigHudGeneral.I.HudAreaGapX.FromDpiPixelsToPixels(),
                ConfigHudGeneral.I.HudAreaGapY.FromDpiPixelsToPixels(),
                false);

            if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
                IsHudCreated = true;

            // Runs even if hosting failed; SetHudController then skips the window move because
            // IsHudCreated is false.
            SetHudViewSize(); // initial adjust to Table's size

            // These handlers stay subscribed until the table window closes or Dispose runs.
            HudBaseController.WindowSizeChanged += OnTableRealWindowSizeChanged;
            HudBaseController.WindowMoved += OnTableWindowMoved;
            HudBaseController.WindowClosed += OnTableRealWindowClosed;

            sw.Stop();
            Log.LeaveMethod("TableHudView.ctstr, " + sw.ElapsedMilliseconds + "ms");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> toCancelHudUpdate)
        {
            // Nothing to rebuild when hosting failed or after Dispose.
            if (!IsHudCreated)
                return;

            Stopwatch sw = Stopwatch.StartNew();

            Log.EnterMethod("TableHudView.OnNewHandReceived, gamenumber=" + hudData.Hand.GameNumber);

            LogSessions.Main.IncCounter("OnNewHandReceived");

            try
            {
                // recreate visual tree
                hudViewAreaWrapper.Children.Remove(hudView);

                // The fields are swapped before the build, so they already hold the new hand even
                // if the build below throws.
                this.hudData = hudData;
                this.hudViewLogical = hudViewLogical;
                // Unlike Create, the wrapper is passed as the parent here and the cancel callback
                // is forwarded.
                hudView = ManualTreeHelper.BuildVisualTree(hudViewAreaWrapper, hudViewLogical, toCancelHudUpdate);

                // The new tree is sized to the table's current client area straight away.
                SetHudViewSize();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller carries on.
                Log.LogException("in TableHudView.OnNewHandReceived" +
                    ", tableHwnd=" + hudData.TableHwnd + ", gamenumber=" + hudData.Hand.GameNumber, ex);
            }

            sw.Stop();
            Log.LeaveMethod("TableHudView.OnNewHandReceived, " + sw.ElapsedMilliseconds + "ms");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandUpdate(Func<bool> toCancelHudUpdate)
        {
            if (!IsHudCreated)
                return;

            Stopwatch sw = Stopwatch.StartNew();

            Log.EnterMethod("TableHudView.OnHandUpdate, gameNumber=" + hudData.Hand.GameNumber);

            LogSessions.Main.IncCounter("OnHandUpdate");

            try
            {
                // Updates the existing tree from hudViewLogical instead of rebuilding it as
                // OnNewHandReceived does.
                ManualTreeHelper.UpdateVisualTree(hudViewLogical, toCancelHudUpdate);
            }
            catch (Exception ex)
            {
                Log.LogException("in TableHudView.OnHandUpdate, tableHwnd=" + TableHwnd +
                    ", gamenumber=" + hudData.Hand.GameNumber, ex);
            }

            sw.Stop();
            Log.LeaveMethod("TableHudView.OnHandUpdate, " + sw.ElapsedMilliseconds + "ms");
        }

        /// <summary>
        /// Sizes the wrapper to the table client area plus a gap on each side; with scaling enabled
        /// it instead keeps the wrapper at the base table size plus gaps and stretches it with a
        /// layout transform. It then moves the hosting window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetHudViewSize(bool isTableResized = false)
        {
            try
            {
                // A null area leaves the wrapper and window as they were.
                Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);

                Log.LogObjectValue("tableWindowArea", tableWindowArea);

                if (tableWindowArea != null)
                {
                    if (hudData.HandSource == HandSources.Replayer)
                        tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);

                    // Example without scaling: an 800-pixel-wide client area and a HudAreaGapX of
                    // 10 give a wrapper width of 800 + 2 × 10 = 820.
                    hudViewAreaWrapper.Width = (ConfigHudGeneral.I.EnableHudScaling
                        ? HudScaleHelper.BaseTableSize.Width
                        : tableWindowArea.Value.Width) + 2 * ConfigHudGeneral.I.HudAreaGapX;
                    hudViewAreaWrapper.Height = (ConfigHudGeneral.I.EnableHudScaling
                        ? HudScaleHelper.BaseTableSize.Height
                        : tableWindowArea.Value.Height) + 2 * ConfigHudGeneral.I.HudAreaGapY;

                    // With scaling, a table 1200 wide against a base width of 800 gives scaleX
                    // 1.5, so the base-sized wrapper fills the larger window.
                    if (ConfigHudGeneral.I.EnableHudScaling)
                    {
                        // resize HUD view area to fit table window area:
                        double scaleX = tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width;
                        var @base = tableWindowArea.Value;
                        double scaleY = @base.Height / HudScaleHelper.BaseTableSize.Height;

                        hudViewAreaWrapper.LayoutTransform = new ScaleTransform(scaleX, scaleY);
                    }

                    // resize HUD controller area to fit table window area with gaps:
                    SetHudController();

                    // Only a real resize without scaling tells the logical view the new size; with
                    // scaling the view stays at the base size and the transform does the
                    // stretching.
                    if (isTableResized && !ConfigHudGeneral.I.EnableHudScaling)
                        hudViewLogical.OnTableSizeChanged(new Size(tableWindowArea.Value.Width, tableWindowArea.Value.Height));
                }
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is caught here and logged as a unique warning; other
                // exceptions reach the caller.
                Log.LogExceptionUnique("in TableHudController.SetHudViewSize", ex, null, Warning);
            }

        }

        /// <summary>
        /// Moves the hosting window so it covers the table client area with the configured gap on
        /// each side, scaled in the same way as the view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetHudController()
        {
            if (!IsHudCreated)
                return;

            try
            {
                Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);

                if (tableWindowArea != null)
                {
                    if (hudData.HandSource == HandSources.Replayer)
                        tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);

                    // The scale is computed as in SetHudViewSize, so the gap around the window
                    // grows with the scaled view.
                    double scaleX = ConfigHudGeneral.I.EnableHudScaling
                        ? tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width
                        : 1;
                    double scaleY = ConfigHudGeneral.I.EnableHudScaling
                        ? tableWindowArea.Value.Height / HudScaleHelper.BaseTableSize.Height
                        : 1;

                    // resize HUD controller area to fit table window area with gaps:
                    IntPtr hudHwnd = HwndSource.Handle;

                    // Example with scale 1 and a gap of 10: a client area at left 100 and 800 wide
                    // gives X 90 and width 820, each cast to int before the DPI conversion.
                    int actualX = ((int)(tableWindowArea.Value.Left - scaleX * ConfigHudGeneral.I.HudAreaGapX)).FromDpiPixelsToPixels();
                    int actualY = ((int)(tableWindowArea.Value.Top - scaleY * ConfigHudGeneral.I.HudAreaGapY)).FromDpiPixelsToPixels();

                    int actalWidth = ((int)(tableWindowArea.Value.Width + 2 * scaleX * ConfigHudGeneral.I.HudAreaGapX)).FromDpiPixelsToPixels();
                    int actalHeight = ((int)(tableWindowArea.Value.Height + 2 * scaleY * ConfigHudGeneral.I.HudAreaGapY)).FromDpiPixelsToPixels();

                    WinApiHelper.MoveWindow(hudHwnd, actualX, actualY, actalWidth, actalHeight, true);
                }
            }
            catch (ArgumentException ex)
            {
                Log.LogExceptionUnique("in TableHudController.SetHudViewSize", ex, null, Warning);
            }

        }

        /// <summary>
        /// Shrinks the replayer's client area by the shadow margin on every side and by 30 more at
        /// the top; with a margin of 10, the rectangle (0, 0, 500, 400) becomes (10, 40, 480, 350).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect CorrectClientAreaForReplayer(Rect replayerClientArea)
        {
            return new Rect(replayerClientArea.Left + MaterialWindow.ShadowMarginShift,
                replayerClientArea.Top + MaterialWindow.ShadowMarginShift + 30,
                replayerClientArea.Width - 2 * MaterialWindow.ShadowMarginShift,
                replayerClientArea.Height - 2 * MaterialWindow.ShadowMarginShift - 30);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTableWindowMoved(IntPtr tableHwnd)
        {
            // Events for other tables are ignored.
            if (tableHwnd == TableHwnd)
            {
                Log.LogVerbose($"Table {tableHwnd} moved");
                // Only SetHudController runs here, because the view's own size does not depend on
                // the window's position.
                DispatcherHelper.InvokeIfNotSTA(SetHudController, DispatcherPriority.Normal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTableRealWindowSizeChanged(IntPtr tableHwnd)
        {
            if (tableHwnd == TableHwnd)
            {
                Log.LogVerbose($"Table {tableHwnd} resized");
                // Goes through SetHudViewSizeForResizedTable so that the resize flag is passed as true.
                DispatcherHelper.InvokeIfNotSTA(SetHudViewSizeForResizedTable, DispatcherPriority.Normal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTableRealWindowClosed(IntPtr tableHwnd)
        {
            // This handler only unsubscribes; the HwndSource and IsHudCreated stay as they are
            // until Dispose.
            if (tableHwnd == TableHwnd)
            {
                Log.LogVerbose($"Table {tableHwnd} closed");
                HudBaseController.WindowSizeChanged -= OnTableRealWindowSizeChanged;
                HudBaseController.WindowMoved -= OnTableWindowMoved;
                HudBaseController.WindowClosed -= OnTableRealWindowClosed;
            }
        }


        #region Dispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            HudBaseController.WindowSizeChanged -= OnTableRealWindowSizeChanged;
            HudBaseController.WindowMoved -= OnTableWindowMoved;
            HudBaseController.WindowClosed -= OnTableRealWindowClosed;

            if (HwndSource != null)
                HwndSource.Dispose();

            // Dropping these references and clearing IsHudCreated makes later OnNewHandReceived
            // and OnHandUpdate calls return early.
            hudView = null;
            hudViewLogical = null;
            hudData = null;

            IsHudCreated = false;
        }

        #endregion Dispose

        /// <summary>
        /// Lets the resize handler pass true through a parameterless delegate to DispatcherHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetHudViewSizeForResizedTable() => SetHudViewSize(true);

    }

}
