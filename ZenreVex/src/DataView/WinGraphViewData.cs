/*
 * Carries the data the graph views draw. This covers grid lines, points and the amount range for
 * the hand-based winnings graph and for the tournament graph, plus one GraphLineData per winnings
 * curve.
 */
using System.Collections.Generic;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class WinGraphViewData
    {
        public List<GraphGridLineData> VerticalGridLines;
        public List<GraphGridLineData> HorizontalGridLines;
        public List<WinGraphPoint> WinGraphPoints;
        public Range AmountRange;
        public int HandsCount;
    }

    /// <summary>
    /// A value type, so copies are independent and Scale never alters the point it is called on.
    /// </summary>
    public struct WinGraphPoint
    {
        public double X;

        public double AmountWon;

        public double AmountWonAtSd;

        public double AmountWonWithoutSd;

        public double AllinEv;

        /// <summary>
        /// Returns a scaled copy: X is multiplied by mX and all four amounts by mY. Example: X 100
        /// and AmountWon 50 scaled with mX 2 and mY 0.5 give X 200 and AmountWon 25.
        /// </summary>
        public WinGraphPoint Scale(double mX, double mY)
        {
            var scaledPoint = new WinGraphPoint();

            scaledPoint.X = X * mX;

            scaledPoint.AmountWon = AmountWon * mY;
            scaledPoint.AmountWonAtSd = AmountWonAtSd * mY;
            scaledPoint.AmountWonWithoutSd = AmountWonWithoutSd * mY;
            scaledPoint.AllinEv = AllinEv * mY;

            return scaledPoint;
        }
    }

    public class TournamentWinningsGraphViewData
    {
        public List<GraphGridLineData> VerticalGridLines;
        public List<GraphGridLineData> HorizontalGridLines;
        public List<Point> Points;
        public Range AmountRange;
        public int TournamensCount;
    }

    public class WinningsGraphLinesData
    {
        public GraphLineData AmountWonData;
        public GraphLineData AmountWonWithoutSDData;
        public GraphLineData AmountWonAtSDData;
        public GraphLineData AllinEvData;
        public GraphLineData AmountWonAndRakebackData;
    }
}
