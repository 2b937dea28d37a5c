/*
 * Builds a tabbed popup of cash graphs for a player's report, plus the grid control those graphs
 * draw on. CalculateCashDatasByPeriod sorts the report's cash entries by age into four lists.
 * InitTabViewModels then turns each non-empty list into a WinGraphReportViewModel shown in its own
 * tab, so the lists must be filled first. ContinueWithAction passes InitTabViewModels to
 * DispatcherHelper.Invoke. GraphGrid draws vertical and horizontal grid lines with optional labels
 * from GraphGridLineData, scaling each line's fractional offset to the area left after reserving
 * room for labels.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class CashGraphsByPeriods : MaterialTabControl
    {
        /// <summary>
        /// Resolved on first use in InitTabViewModels rather than at construction; FindResource
        /// throws if no resource with that key can be reached.
        /// </summary>
        private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        #region Поля и автосвойства

        /// <summary>
        /// By age: this list holds entries under 182 days old (tab headed SixMonths), the next one
        /// entries under 92 days (tab headed ThreeMonths), then entries under 31 days, and the last
        /// one every entry.
        /// </summary>
        private List<ReportHandData> last3monthCashDatas;
        private List<ReportHandData> last2monthCashDatas;
        private List<ReportHandData> lastMonthCashDatas;
        private List<ReportHandData> allTimeCashDatas;

        #endregion //Поля и автосвойства

        #region Приватные методы

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateCashDatasByPeriod(PlayerReportData graphData)
        {
            // The report's lock is held for the whole walk, so code that also locks LockObject
            // cannot change CashDatas during enumeration.
            lock (graphData.LockObject)
            {
                foreach (var graphData1 in graphData.CashDatas)
                {
                    // Age is taken against the current time on each iteration. The checks are
                    // independent, not else-if, so one entry can land in several lists: an entry
                    // 50 days old goes into last2monthCashDatas (under 92) and last3monthCashDatas
                    // (under 182) and allTimeCashDatas, but not lastMonthCashDatas.
                    var time = DateTime.Now - graphData1.Date;
                    if (time.TotalDays < 31)
                    {
                        lastMonthCashDatas.Add(graphData1);
                    }
                    if (time.TotalDays < 182)
                    {
                        last3monthCashDatas.Add(graphData1);
                    }
                    if (time.TotalDays < 92)
                    {
                        last2monthCashDatas.Add(graphData1);
                    }
                    allTimeCashDatas.Add(graphData1);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTabViewModels()
        {
            // View models stay null for empty periods; the tab checks below use the same Count
            // tests, so no tab receives a null model.
            WinGraphReportViewModel allTimeViewModel = null;
            WinGraphReportViewModel threeMonthViewModel = null;
            WinGraphReportViewModel twoMonthsViewModel = null;
            WinGraphReportViewModel lastMonthViewModel = null;

            Background = "#2c2c2c".ToBrush();
            
            Style = ManualPopupStyle.Value;
            MinWidth = 800;
            MinHeight = 600;
            if (allTimeCashDatas.Count > 0)
            {
                allTimeViewModel = new WinGraphReportViewModel(allTimeCashDatas);
            }
            
            if (last3monthCashDatas.Count > 0)
            {
                threeMonthViewModel = new WinGraphReportViewModel(last3monthCashDatas);
            }

            if (last2monthCashDatas.Count > 0)
            {
                twoMonthsViewModel = new WinGraphReportViewModel(last2monthCashDatas);
            }

            if (lastMonthCashDatas.Count > 0)
            {
                lastMonthViewModel = new WinGraphReportViewModel(lastMonthCashDatas);
            }

            // Tabs are added widest period first: all time, then the 182-day list, the 92-day list
            // and the 31-day list. Each wraps its model in a ContentControl inside a
            // LoadingControl whose IRequireLoad is that same model.
            if (allTimeCashDatas.Count > 0)
            {
                Items.Add(new TabItem { Header = Properties.Common.AllTime, Content = new LoadingControl { Content = new ContentControl { Content = allTimeViewModel }, IRequireLoad = allTimeViewModel }.WithMargin(20) });
            }

            if (last3monthCashDatas.Count > 0)
            {
                Items.Add(new TabItem { Header = Properties.Common.SixMonths, Content = new LoadingControl { Content = new ContentControl { Content = threeMonthViewModel }, IRequireLoad = threeMonthViewModel }.WithMargin(20) });
            }

            if (last2monthCashDatas.Count > 0)
            {
                Items.Add(new TabItem { Header = Properties.Common.ThreeMonths, Content = new LoadingControl { Content = new ContentControl { Content = twoMonthsViewModel }, IRequireLoad = twoMonthsViewModel }.WithMargin(20) });
            }

            if (lastMonthCashDatas.Count > 0)
            {
                Items.Add(new TabItem { Header = Properties.Common.LastMonth, Content = new LoadingControl { Content = new ContentControl { Content = lastMonthViewModel }, IRequireLoad = lastMonthViewModel }.WithMargin(20) });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DispatcherOperation ContinueWithAction(Task task)
        {
            // The task argument is not read. InitTabViewModels sets dependency properties and adds
            // Items, which WPF allows only on the control's own thread, so it goes through
            // DispatcherHelper.Invoke and the resulting DispatcherOperation is returned.
            return DispatcherHelper.Invoke(InitTabViewModels);
        }

        #endregion //Приватные методы
    }

    public class GraphGrid : FrameworkElement
    {
        /// <summary>
        /// AffectsRender makes assigning a new list trigger OnRender again; adding to or removing
        /// from the current list does not, since the property value stays the same.
        /// </summary>
        public static readonly DependencyProperty VerticalLinesProperty = DependencyProperty.Register(
            "VerticalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HorizontalLinesProperty = DependencyProperty.Register(
            "HorizontalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The three brush properties have no AffectsRender flag, and each pen below copies its
        /// brush only once.
        /// </summary>
        public static readonly DependencyProperty Brush1Property = DependencyProperty.Register(
            "Brush1", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        public static readonly DependencyProperty Brush2Property = DependencyProperty.Register(
            "Brush2", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        public static readonly DependencyProperty Brush3Property = DependencyProperty.Register(
            "Brush3", typeof(Brush), typeof(GraphGrid),
            new PropertyMetadata(null));

        public List<GraphGridLineData> VerticalLines
        {
            get { return (List<GraphGridLineData>)GetValue(VerticalLinesProperty); }
            set { SetValue(VerticalLinesProperty, value); }
        }

        public List<GraphGridLineData> HorizontalLines
        {
            get { return (List<GraphGridLineData>)GetValue(HorizontalLinesProperty); }
            set { SetValue(HorizontalLinesProperty, value); }
        }

        public Brush Brush1
        {
            get { return (Brush)GetValue(Brush1Property); }
            set { SetValue(Brush1Property, value); }
        }

        public Brush Brush2
        {
            get { return (Brush)GetValue(Brush2Property); }
            set { SetValue(Brush2Property, value); }
        }

        public Brush Brush3
        {
            get { return (Brush)GetValue(Brush3Property); }
            set { SetValue(Brush3Property, value); }
        }

        /// <summary>
        /// Built from Brush1 on first access and then reused; it is frozen, so it cannot be
        /// modified afterwards, and later assignments to Brush1 do not reach it.
        /// </summary>
        private Pen smallPen;
        public Pen Pen1
        {
            get
            {
                if (smallPen == null)
                {
                    smallPen = new Pen(Brush1, 0.5);
                    smallPen.Freeze();
                }

                return smallPen;
            }
        }

        private Pen mediumPen;
        public Pen Pen2
        {
            get
            {
                if (mediumPen == null)
                {
                    mediumPen = new Pen(Brush2, 0.5);
                    mediumPen.Freeze();
                }

                return mediumPen;
            }
        }

        /// <summary>
        /// The only pen at thickness 1; used for main axes that are not highlighted.
        /// </summary>
        private Pen bigPen;
        public Pen Pen3
        {
            get
            {
                if (bigPen == null)
                {
                    bigPen = new Pen(Brush3, 1);
                    bigPen.Freeze();
                }

                return bigPen;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A 50 by 20 strip is kept free on the right and bottom for labels. Offsets are
            // fractions of the remaining area: with RenderSize 850 by 620 the area is 800 by 600,
            // so a vertical line at Offset 0.25 is drawn at x = 200.
            Size maxTextSize = new Size(50, 20);

            var internalSize = new Size(RenderSize.Width - maxTextSize.Width, RenderSize.Height - maxTextSize.Height);

            if (VerticalLines == null)
                return;

            foreach (GraphGridLineData verticalLine in VerticalLines)
            {
                // IsHighlightedAxe wins over IsMainAxe; a line with neither flag uses the thin
                // Pen1.
                Pen pen = verticalLine.IsHighlightedAxe ? Pen2 : verticalLine.IsMainAxe ? Pen3 : Pen1;
                drawingContext.DrawLine(pen, new Point(verticalLine.Offset * internalSize.Width, 0), new Point(verticalLine.Offset * internalSize.Width, internalSize.Height));
                if (verticalLine.Title != null)
                {
                    Brush brush = verticalLine.IsTitleHighlighed ? Brush3 : Brush2;
                    FormattedText ft = GetText(verticalLine.Title, brush, 12);
                    // The label is centred on the line and placed 5 units below the drawing area.
                    drawingContext.DrawText(ft, new Point(verticalLine.Offset * internalSize.Width - (ft.Width / 2), internalSize.Height + 5));
                }
            }

            foreach (GraphGridLineData horizontalLine in HorizontalLines)
            {
                Pen pen = horizontalLine.IsHighlightedAxe ? Pen2 : horizontalLine.IsMainAxe ? Pen3 : Pen1;
                drawingContext.DrawLine(pen, new Point(0, internalSize.Height * horizontalLine.Offset), new Point(internalSize.Width, internalSize.Height * horizontalLine.Offset));
                if (horizontalLine.Title != null)
                {
                    Brush brush = horizontalLine.IsTitleHighlighed ? Brush3 : Brush2;
                    FormattedText ft = GetText(horizontalLine.Title, brush, 12);
                    // Horizontal-line labels sit 5 units right of the area, centred vertically on
                    // their line.
                    drawingContext.DrawText(ft, new Point(internalSize.Width + 5, internalSize.Height * horizontalLine.Offset - (ft.Height / 2)));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FormattedText GetText(string text, Brush brush, double fontSize)
        {
            // Uses the invariant culture, left-to-right flow and FontProvider.Roboto.
            return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, FontProvider.Roboto, fontSize, brush);
        }
    }

    /// <summary>
    /// Offset is the line's position as a fraction of the drawing area along its axis, Title is an
    /// optional label, and the flags choose pen and label brush in GraphGrid.OnRender.
    /// </summary>
    public class GraphGridLineData
    {
        public double Offset;
        public string Title;
        public bool IsHighlightedAxe;
        public bool IsMainAxe;
        public bool IsTitleHighlighed;
    }
}
