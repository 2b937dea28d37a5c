/*
 * Shows a preflop diagram as a Grid sized from its SizeId dependency property. Any change to
 * SizeId rebuilds the content through ReloadData. ReloadData clears the children, applies the
 * background brush and a square edge, adds an optional foreground rectangle, then attaches
 * adorners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewEditor : Grid
    {
        public static readonly DependencyProperty SizeIdProperty;

        public int SizeId
        {
            get { return (int)GetValue(SizeIdProperty); }
            set { SetValue(SizeIdProperty, value); }
        }

        public void ReloadData()
        {
            // Clearing first keeps repeated reloads from stacking rectangles and adorners.
            Children.Clear();
            PreflopDiagramSize size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(SizeId);
            Background = PreflopDiagramBrushProvider.GetBackgroundBrush(SizeId);
            Width = size.Edge;
            Height = size.Edge;
            var foregroundBrush = PreflopDiagramBrushProvider.GetForegroundBrush(SizeId);
            // Some sizes have no foreground brush, and then only the background is shown.
            if (foregroundBrush != null)
                this.Add(new Rectangle { Fill = foregroundBrush }, 0, 0, 0, 14, 14);
            PreflopDiagramHelper.SetAdorners(this, size);
        }

        private static void OnSizeIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PreflopDiagramViewEditor).ReloadData();
        }

        static PreflopDiagramViewEditor()
        {
            // The default SizeId is 6; WPF does not call OnSizeIdChanged for a value that never
            // changes from the default.
            SizeIdProperty = DependencyProperty.Register("SizeId",
                typeof(int), typeof(PreflopDiagramViewEditor), new PropertyMetadata(6, OnSizeIdChanged));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DragDropController.SetIsDropTarget(this, true);
            // This initial load is what draws the diagram when SizeId stays at its default,
            // because the change callback never fires in that case.
            ReloadData();
        }
    }
}
