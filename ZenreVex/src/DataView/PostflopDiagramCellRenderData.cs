/*
 * Holds the display settings and relative geometry for one bar of a postflop diagram. All values
 * are computed in the constructor from the cell's hand count against the diagram's totals and then
 * kept as plain public fields. When the content has personal options they replace the global
 * ConfigPostflopDiagram values, except for the hand-count font size.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PostflopDiagramCellRenderData
    {
        /// <summary>
        /// One bar per filter group, placed after the bars already in previousCells. Its width is the group's
        /// share of the hands (or an equal share); a vertical diagram also scales its height by that share
        /// relative to the biggest group.
        /// </summary>
        public PostflopDiagramCellRenderData(PostflopDiagramCellContent content, PostflopDiagramCellDataProxy cell, PostflopDiagramDataProxy diagram, List<PostflopDiagramCellRenderData> previousCells)
        {
            var config = ConfigPostflopDiagram.I;
            bool personal = content.IsOptionsPersonal;
            IsVertical = personal ? content.IsVertical : config.IsVertical;
            IndicatorsHasEqualSizes = personal ? content.IndicatorsHasEqualSizes : config.IndicatorsHasEqualSizes;
            ShowHandsCount = personal ? content.ShowHandsCount : config.ShowHandsCount;
            ShowPercents = personal ? content.ShowPercents : config.ShowPercents;
            HandsCountFontSize = config.HandsCountFontSize;
            HandsCountForeground = "#ffffff";
            FilterGroupId = cell.FilterGroupId;
            HandsCount = cell.HitedHandsCount;
            Background = cell.FilterGroup?.Color ?? "#808080";
            // For example, 30 hands out of a TotalHands of 100 gives 30, and 1 out of 3 gives 33.
            Percents = (int)System.Math.Round(cell.HitedHandsCount * 100d / diagram.TotalHands);
            var shown = diagram.ListCellDataProxies.Where(c => c.HitedHandsCount > 0).ToList();
            // With groups of 20, 30 and 50 hands out of 100, the widths are 0.2, 0.3 and 0.5. With
            // equal sizes, each of the three gets 1/3.
            RelativeWidth = IndicatorsHasEqualSizes ? 1d / shown.Count : (double)cell.HitedHandsCount / diagram.TotalHands;
            // The same groups drawn vertically get heights of 0.4, 0.6 and 1, because the tallest
            // bar is the largest group.
            RelativeHeight = IsVertical ? (double)cell.HitedHandsCount / shown.Max(c => c.HitedHandsCount) : 1;
            // previousCells must hold only the bars to the left of this one. The 20/30/50 example
            // then starts its bars at 0, 0.2 and 0.5.
            RelativeStartPointX = previousCells.Sum(c => c.RelativeWidth);
        }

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
