namespace ZenreVex.DataView
{
    /// <summary>
    /// Layout and display values for one drawn diagram cell; relative sizes and start point are
    /// fractions of the diagram, not pixels.
    /// </summary>
    public class PostflopDiagramCellRenderData
    {
        public double RelativeWidth;
        public double RelativeHeight;
        public double RelativeStartPointX;
        public int FilterGroupId;
        public int HandsCount;
        public bool ShowHandsCount;
        public double HandsCountFontSize;
        public string HandsCountForeground;
        public string Background;
        public bool IsVertical;
        public bool IndicatorsHasEqualSizes;
        public bool ShowPercents;
        public int Percents;
    }
}
