/*
 * Turns the raise and call hand lists of each cell of a 13×13 preflop range diagram into
 * draw-ready data, then paints them. PreflopDiagramCellRenderData decides whether a cell is
 * raise-only, call-only or split diagonally into two triangles, and precomputes its colours, font
 * size and count labels. PreflopDiagramDataRendered paints each cell at Column and Row times
 * CellEdge, using PreflopDiagramGeomertiesCache for the split-cell shapes. Its hit test returns
 * the hand list under a point, and adorners are applied through PreflopDiagramHelper once the
 * element has loaded.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Holds the draw-ready state of one cell, filled by the constructor and read by
    /// PreflopDiagramDataRendered for both drawing and hit testing.
    /// </summary>
    public class PreflopDiagramCellRenderData
    {
        #region Static * PERFORMANCE OPTIMIZATION

        /// <summary>
        /// Count labels are white on both raise and call areas.
        /// </summary>
        private const string RAISE_HANDS_COLOR = "White";
        private const string CALL_HANDS_COLOR = "White";

        #endregion

        #region Public * PROPERTIES & FIELDS

        public List<int> RaiseHands;
        public List<int> CallHands;
        public NicknameRoom Player;

        /// <summary>
        /// At most one of these three flags is true. A cell with no hands in either list gets none
        /// of them and is skipped by the renderer.
        /// </summary>
        public bool IsDoubleCell;
        public bool IsRaiseOnlyCell;
        public bool IsCallOnlyCell;

        public string CallColor;
        public string RaiseColor;
        public string CallHandsCountString;
        public string RaiseHandsCountString;

        public string CallHandsCountBrush;
        public string RaiseHandsCountBrush;

        public double RaiseHandsCountFontSize;
        public double CallHandsCountFontSize;

        public int Column;
        public int Row;

        public PreflopDiagramSize Size;

        public double CellEdge;

        #endregion

        /// <summary>
        /// A cell of the 13×13 diagram; a range with hands is drawn in a colour whose opacity grows with how often
        /// the cell is played compared with the average cell (frequency = hands / cell weight).
        /// </summary>
        /// <param name="color">Fixed colour of both ranges instead of the frequency colours.</param>
        public PreflopDiagramCellRenderData(byte cellNmb, List<int> raiseHands, List<int> callHands, double callFrequencyAverage, double raiseFrequencyAverage,
            bool isLastActionRaise, NicknameRoom player, bool isDoubleCell, PreflopDiagramSize size, string color)
        {
            RaiseHands = raiseHands;
            CallHands = callHands;
            Player = player;
            Size = size;
            // size.Edge covers all 13 cells, e.g. an edge of 260 gives cells of 20.
            CellEdge = size.Edge / 13;
            Column = PreflopDiagramHelper.GetColumn(cellNmb);
            Row = PreflopDiagramHelper.GetRow(cellNmb);
            // A cell is split only when this is requested and both lists have hands. Otherwise
            // raise wins if the last action was a raise or there are no call hands. So a cell with
            // both lists, not split, with a call as the last action, becomes call-only.
            IsDoubleCell = isDoubleCell && raiseHands.Count > 0 && callHands.Count > 0;
            IsRaiseOnlyCell = !IsDoubleCell && raiseHands.Count > 0 && (isLastActionRaise || callHands.Count == 0);
            IsCallOnlyCell = !IsDoubleCell && !IsRaiseOnlyCell && callHands.Count > 0;
            int weight = PreflopDiagramHelper.GetCellWeight(cellNmb);
            // A non-null color replaces both frequency colours.
            RaiseColor = color ?? GetColor("e53e74", raiseHands.Count, weight, raiseFrequencyAverage);
            CallColor = color ?? GetColor("11bb73", callHands.Count, weight, callFrequencyAverage);
            // The reduced font size is used only when it is positive; otherwise the cell
            // abbreviation size is used.
            RaiseHandsCountFontSize = CallHandsCountFontSize = size.HandsCountFontSizeReduced > 0 ? size.HandsCountFontSizeReduced : size.CellAbbrFontSize;
            RaiseHandsCountBrush = RAISE_HANDS_COLOR;
            CallHandsCountBrush = CALL_HANDS_COLOR;
            // When counts are hidden, both strings stay null and the renderer draws no text.
            if (size.ShowHandsCounts)
            {
                RaiseHandsCountString = raiseHands.Count > 0 ? GetHandsCountString(raiseHands.Count) : null;
                CallHandsCountString = callHands.Count > 0 ? GetHandsCountString(callHands.Count) : null;
            }
        }

        #region Private Methods

        /// <summary>
        /// Prefixes the RGB hex with an alpha byte to form #AARRGGBB, where alpha = 255 × min(1,
        /// 0.3 + 0.35 × ratio). A ratio of 1 gives 165 ("a5"), a ratio of 0 gives 76 ("4c"), and
        /// any ratio of 2 or more gives "ff". A zero average forces the ratio to 1.
        /// </summary>
        private static string GetColor(string rgb, int handsCount, int weight, double frequencyAverage)
        {
            double ratio = frequencyAverage > 0 ? (double)handsCount / weight / frequencyAverage : 1;
            return "#" + ((int)(255 * System.Math.Min(1, 0.3 + 0.35 * ratio))).ToString("x2") + rgb;
        }

        private string GetHandsCountString(int count)
        {
            // Counts of 1000 or more are shown as "∞".
            return count >= 1000 ? "∞" : count.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// A WPF element that paints all cells in one OnRender pass and answers hit tests with the hand
    /// list under the pointer.
    /// </summary>
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {
        private double _cellEdge;

        public List<PreflopDiagramCellRenderData> Cells;

        private readonly BrushCache _cache;

        private Typeface _typeFace;

        public double CellEdge
        {
            get { return _cellEdge; }
            set { _cellEdge = value; }
        }
        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
        {
            CellEdge = cellEdge;
            Cells = cells;
            _cache = brushCache;
            _typeFace = new Typeface(FontProvider.Arial, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            // The adorners are applied only after the element has loaded, using the size captured
            // here.
            Loaded += (s, e) =>
            {
                PreflopDiagramHelper.SetAdorners(this, size);
            };
        }

        /// <summary>
        /// Text positions are computed in cell-local coordinates and moved into the cell by
        /// ToPoint. A single-range label is centred horizontally in the lower half of the cell,
        /// e.g. with CellEdge 20 and a text height of 8, its Y is 10 + 1 = 11.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in Cells)
            {
                if (cell.IsRaiseOnlyCell)
                {
                    dc.DrawRectangle(_cache.GetBrush(cell.RaiseColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge,CellEdge));

                    if (cell.RaiseHandsCountString != null)
                    {
                        FormattedText ftRaise = CreateFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                        dc.DrawText(ftRaise, ToPoint(new Point((CellEdge - ftRaise.Width) / 2, CellEdge / 2 + (CellEdge / 2 - ftRaise.Height) / 2), cell));
                    }
                    continue;
                }

                if (cell.IsCallOnlyCell)
                {
                    dc.DrawRectangle(_cache.GetBrush(cell.CallColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge, CellEdge));

                    if (cell.CallHandsCountString != null)
                    {
                        FormattedText ftCall = CreateFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                        dc.DrawText(ftCall, ToPoint(new Point((CellEdge - ftCall.Width) / 2, CellEdge / 2 + (CellEdge / 2 - ftCall.Height) / 2), cell));
                    }
                    continue;
                }

                // Cells with no hands in either list are left unpainted.
                if (!cell.IsDoubleCell)
                    continue;

                // The raise area of a split cell is the lower-left triangle, and its label is
                // centred in the lower-left quarter.
                dc.DrawGeometry(_cache.GetBrush(cell.RaiseColor), null, PreflopDiagramGeomertiesCache.GetRaiseTriangle(cell));

                if (cell.RaiseHandsCountString != null)
                {
                    FormattedText ftRaise = CreateFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                    dc.DrawText(ftRaise, ToPoint(new Point((CellEdge / 2 - ftRaise.Width) / 2, CellEdge / 2 + (CellEdge / 2 - ftRaise.Height) / 2), cell));
                }

                // With a call label, the call area is the upper-right triangle united with a
                // clipped circle in the lower-right quarter, which gives the label a background
                // centred there. Without a label, only the plain triangle is drawn.
                if (cell.CallHandsCountString != null)
                {
                    dc.DrawGeometry(_cache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangleWithEllipse(cell));
                    FormattedText ftCall = CreateFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                    dc.DrawText(ftCall, ToPoint(new Point(CellEdge / 2 + (CellEdge / 2 - ftCall.Width) / 2, CellEdge / 2 + (CellEdge / 2 - ftCall.Height) / 2), cell));

                    continue;
                }

                dc.DrawGeometry(_cache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangle(cell));
            }
        }

        private FormattedText CreateFormattedText(string text, string hexBrushColor, double fontSize)
        {
            return new FormattedText(text,
                CultureInfo.InvariantCulture, FlowDirection.LeftToRight, _typeFace,
                fontSize, _cache.GetBrush(hexBrushColor)
                );
        }

        /// <summary>
        /// Offsets a cell-local point by the cell's column and row to give element coordinates.
        /// </summary>
        private Point ToPoint(Point point, PreflopDiagramCellRenderData data)
        {
            return new Point(data.Column * CellEdge + point.X, data.Row * CellEdge + point.Y);
        }

        /// <summary>
        /// Cells are matched using each cell's own CellEdge. For a split cell the point is shifted
        /// into cell-local space and tested against a call-with-ellipse shape built at the origin;
        /// a point inside it returns the call hands, and any other point returns the raise hands.
        /// </summary>
        public object GetHitedDrawnElement(Point point)
        {
            PreflopDiagramCellRenderData cell = Cells.FirstOrDefault(x => CheckCell(x.Column, x.Row, point, x.CellEdge));

            if (cell == null)
                return null;

            if (cell.IsCallOnlyCell)
                return cell.CallHands;

            if (cell.IsRaiseOnlyCell)
                return cell.RaiseHands;

            Geometry callTriangle = PreflopDiagramGeomertiesCache.CreateCallWithEllipseGeometry(cell.CellEdge, 0, 0);
            var shiftPoint = point.Shift(-cell.Column * cell.CellEdge, -cell.Row * cell.CellEdge);
            bool isCall = callTriangle.FillContains(shiftPoint);
            return isCall ? cell.CallHands : cell.RaiseHands;
        }

        /// <summary>
        /// Rect.Contains includes the edges, so a point on a shared edge matches whichever cell
        /// comes first in the list.
        /// </summary>
        private bool CheckCell(int column, int row, Point point, double cellEdge)
        {
            return new Rect(column * cellEdge, row * cellEdge, cellEdge, cellEdge).Contains(point);
        }
    }
}
