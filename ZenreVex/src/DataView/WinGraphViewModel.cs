/*
 * Backs a win graph. The constructor stores the axis ranges and unit labels, marks the graph empty
 * when it has fewer than two points, and wraps the points in a WinGraphLinesViewModel with each
 * line's visibility taken from the options. The properties raise change notification for the view.
 * OnMouseMove highlights the point nearest the cursor, then builds a details panel that turns its
 * normalized coordinates back into axis values. OnMouseLeave hides the highlight, and both
 * handlers do nothing while the graph is empty.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    using Poker = ZenreVex.Properties.Poker;

    public class WinGraphViewModel : ObservableObject
    {
        /// <summary>
        /// Point coordinates are normalized, so each value is mapped back to data as value times
        /// Width plus Left.
        /// </summary>
        private readonly Range rangeX;
        private readonly Range rangeY;

        private bool isEmpty;
        private List<GraphGridLineData> verticalGridLines;
        private List<GraphGridLineData> horizontalGridLines;
        private WinGraphLinesViewModel graphLines;
        private bool isPointsHighlighted;
        private GraphPointsDetailsViewModel graphPointDetails;
        private double highlightedPointsX;

        public WinGraphViewModel(List<WinGraphPoint> points, List<GraphGridLineData> verticalGridLines, List<GraphGridLineData> horizontalGridLines,
            string unitsX, string unitsY, Range rangeX, Range rangeY, WinGraphOptions options)
        {
            this.rangeX = rangeX;
            this.rangeY = rangeY;
            UnitsX = unitsX;
            UnitsY = unitsY;
            // A line needs two points, so null, zero points or one point all count as empty and
            // turn the mouse handlers into no-ops.
            IsEmpty = points == null || points.Count < 2;
            VerticalGridLines = verticalGridLines;
            HorizontalGridLines = horizontalGridLines;
            // A null list becomes an empty one, so GraphLines is never null. The options argument
            // must not be null, since its flags are read here.
            GraphLines = new WinGraphLinesViewModel(points ?? new List<WinGraphPoint>(), options.IsNetWonShown, options.IsAllinEvShown, options.IsWonAtSdShown, options.IsWonWithoutSdShown);
        }

        public string UnitsX { get; set; }
        public string UnitsY { get; set; }

        /// <summary>
        /// The constructor does not set Markers, so it stays null until a caller assigns it.
        /// </summary>
        public List<GraphLineMarker> Markers { get; set; }

        public bool IsEmpty
        {
            get => isEmpty;
            // The setter raises change notification on every assignment, even when the value is
            // the same.
            set
            {
                isEmpty = value;
                RaisePropertyChanged(nameof(IsEmpty));
            }
        }

        public List<GraphGridLineData> VerticalGridLines
        {
            get => verticalGridLines;
            set
            {
                verticalGridLines = value; 
                RaisePropertyChanged(nameof(VerticalGridLines));
            }
        }

        public List<GraphGridLineData> HorizontalGridLines
        {
            get => horizontalGridLines;
            set
            {
                horizontalGridLines = value; 
                RaisePropertyChanged(nameof(HorizontalGridLines));
            }
        }

        public WinGraphLinesViewModel GraphLines
        {
            get => graphLines;
            set
            {
                graphLines = value; 
                RaisePropertyChanged(nameof(GraphLines));
            }
        }

        public bool IsPointsHighlighted
        {
            get => isPointsHighlighted;
            set
            {
                isPointsHighlighted = value;
                RaisePropertyChanged(nameof(IsPointsHighlighted));
            }
        }

        public GraphPointsDetailsViewModel GraphPointDetails
        {
            get => graphPointDetails;
            set
            {
                graphPointDetails = value;
                RaisePropertyChanged(nameof(GraphPointDetails));
            }
        }
        
        public double HighlightedPointsX
        {
            get => highlightedPointsX;
            set
            {
                highlightedPointsX = value;
                RaisePropertyChanged(nameof(HighlightedPointsX));
            }
        }

        /// <summary>
        /// Ignored while empty because GraphLines and its points are not expected to be usable
        /// then.
        /// </summary>
        public void OnMouseMove(double mouseRelativeX)
        {
            if (IsEmpty) return;
            
            // HighlightPoint must run before the details are built, because they read the
            // HighlightedPoint it sets.
            IsPointsHighlighted = true;
            HighlightedPointsX = mouseRelativeX;
            GraphLines.HighlightPoint(mouseRelativeX);
            // HighlightPoint has just set HighlightedPoint; it stays null only if there are no
            // points, which IsEmpty is expected to rule out.
            GraphPointDetails = new GraphPointsDetailsViewModel
            (
                new List<GraphPointDetailViewModel>
                {
                    new GraphPointDetailViewModel
                    {
                        // The X value is X times Width plus Left: X 0.5 with Left 0 and Width 200
                        // gives 100. Y values are stored flipped, so 1 minus the value restores
                        // them: AmountWon 0.25 with Left -50 and Width 200 gives 0.75 times 200
                        // minus 50, which is 100. The X row is labelled with UnitsX and formatted
                        // with no units. The Y rows carry UnitsY, and every row is formatted with
                        // 2 as the last argument.
                        Brush = "White",
                        GraphName = UnitsX,
                        Value = WinGraphHelper.GetTitle(GraphLines.HighlightedPoint.Value.X * rangeX.Width + rangeX.Left, null, 2)
                    },
                    new GraphPointDetailViewModel
                    {
                        Brush = "#11bb73",
                        GraphName = Poker.NetWon,
                        Value = WinGraphHelper.GetTitle((1-GraphLines.HighlightedPoint.Value.AmountWon) * rangeY.Width + rangeY.Left, UnitsY, 2)
                    },
                    new GraphPointDetailViewModel
                    {
                        Brush = "#fdff51",
                        GraphName = Poker.AllinEV,
                        Value = WinGraphHelper.GetTitle((1-GraphLines.HighlightedPoint.Value.AllinEv) * rangeY.Width + rangeY.Left, UnitsY, 2)
                    },
                    new GraphPointDetailViewModel
                    {
                        Brush = "#3c9ff4",
                        GraphName = Poker.WonAtSD,
                        Value = WinGraphHelper.GetTitle((1-GraphLines.HighlightedPoint.Value.AmountWonAtSd) * rangeY.Width + rangeY.Left, UnitsY, 2)
                    },
                    new GraphPointDetailViewModel
                    {
                        Brush = "#e53e74",
                        GraphName = Poker.WonWithoutSD,
                        Value = WinGraphHelper.GetTitle((1-GraphLines.HighlightedPoint.Value.AmountWonWithoutSd) * rangeY.Width + rangeY.Left, UnitsY, 2)
                    }
                });
        }

        /// <summary>
        /// Hides the details panel and clears the highlighted point; does nothing while empty,
        /// matching OnMouseMove.
        /// </summary>
        public void OnMouseLeave()
        {
            if (IsEmpty) return;
            // Only the flag and the line highlight are cleared; GraphPointDetails and
            // HighlightedPointsX keep their last values until the next move replaces them.
            IsPointsHighlighted = false;
            GraphLines.UnhighlightPoint();
        }
    }
}
