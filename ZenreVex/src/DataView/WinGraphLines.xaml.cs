/*
 * Draws a line graph of up to four series across a list of WinGraphPoint values, connecting each
 * point to the next with a fixed-colour pen per series. Each series is drawn only while its
 * visibility flag is true. Every dependency property is registered with AffectsRender, so setting
 * any of them re-runs OnRender. Point coordinates are mapped to the control's current RenderSize
 * through the Scale extension.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    public class WinGraphLines : FrameworkElement
    {
        /// <summary>
        /// Replacing the list triggers a redraw; changing items inside the same list instance does
        /// not by itself, because the property value stays the same reference.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(nameof(Points), typeof(List<WinGraphPoint>), typeof(WinGraphLines), 
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Pen colours by series: 1 net amount won, 2 all-in EV, 3 won at showdown, 4 won without
        /// showdown.
        /// </summary>
        private static readonly Pen MyPen1;
        private static readonly Pen MyPen2;
        private static readonly Pen MyPen3;
        private static readonly Pen MyPen4;

        /// <summary>
        /// All four visibility flags default to true, so every series is drawn until a flag is
        /// turned off.
        /// </summary>
        public static readonly DependencyProperty IsNetWonVisibleProperty = DependencyProperty.Register(nameof(IsNetWonVisible), typeof(bool), typeof(WinGraphLines), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        
        public static readonly DependencyProperty IsAllinEvVisibleProperty = DependencyProperty.Register(nameof(IsAllinEvVisible), typeof(bool), typeof(WinGraphLines), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonAtSdVisibleProperty = DependencyProperty.Register(nameof(IsWonAtSdVisible), typeof(bool), typeof(WinGraphLines), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonWithoutSdVisibleProperty = DependencyProperty.Register(nameof(IsWonWithoutSdVisible), typeof(bool), typeof(WinGraphLines), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public List<WinGraphPoint> Points
        {
            get => (List<WinGraphPoint>) GetValue(PointsProperty);
            set => SetValue(PointsProperty, value);
        }

        public bool IsNetWonVisible
        {
            get => (bool) GetValue(IsNetWonVisibleProperty);
            set => SetValue(IsNetWonVisibleProperty, value);
        }
        
        public bool IsAllinEvVisible
        {
            get => (bool) GetValue(IsAllinEvVisibleProperty);
            set => SetValue(IsAllinEvVisibleProperty, value);
        }
        
        public bool IsWonAtSdVisible
        {
            get => (bool) GetValue(IsWonAtSdVisibleProperty);
            set => SetValue(IsWonAtSdVisibleProperty, value);
        }
        
        public bool IsWonWithoutSdVisible
        {
            get => (bool) GetValue(IsWonWithoutSdVisibleProperty);
            set => SetValue(IsWonWithoutSdVisibleProperty, value);
        }

        /// <summary>
        /// Pens are built once per type and frozen, which makes them unmodifiable and shareable by
        /// every instance.
        /// </summary>
        static WinGraphLines()
        {
            MyPen1 = new Pen("#11bb73".ToBrush(), 2);
            MyPen1.Freeze();

            MyPen2 = new Pen("#fdff51".ToBrush(), 2);
            MyPen2.Freeze();

            MyPen3 = new Pen("#3c9ff4".ToBrush(), 2);
            MyPen3.Freeze();
            
            MyPen4 = new Pen("#e53e74".ToBrush(), 2);
            MyPen4.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // With no points nothing is drawn; with one point the loop below never runs, so
            // nothing is drawn either.
            if (Points == null || Points.Count == 0) return;
            
            var previousPoint = Points[0];

            // Each pass draws the segment from the previous point to point i; with 5 points that
            // is 4 segments per visible series.
            for (var i = 1; i < Points.Count; i++)
            {
                var point = Points[i];
                // Drawing order sets stacking: all-in EV first, then showdown, then non-showdown,
                // so net won, drawn last, sits on top.
                if(IsAllinEvVisible)
                    drawingContext.DrawLine(MyPen2, new Point(previousPoint.X, previousPoint.AllinEv).Scale(RenderSize.Width, RenderSize.Height), new Point(point.X, point.AllinEv).Scale(RenderSize.Width, RenderSize.Height));
                
                if(IsWonAtSdVisible)
                    drawingContext.DrawLine(MyPen3, new Point(previousPoint.X, previousPoint.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), new Point(point.X, point.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height));
                
                if(IsWonWithoutSdVisible)
                    drawingContext.DrawLine(MyPen4, new Point(previousPoint.X, previousPoint.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height), new Point(point.X, point.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height));
                
                if(IsNetWonVisible)
                    drawingContext.DrawLine(MyPen1, new Point(previousPoint.X, previousPoint.AmountWon).Scale(RenderSize.Width, RenderSize.Height), new Point(point.X, point.AmountWon).Scale(RenderSize.Width, RenderSize.Height));
                
                // Carrying the current point forward avoids indexing i - 1 on the next pass.
                previousPoint = point;
            }
        }
    }
}
