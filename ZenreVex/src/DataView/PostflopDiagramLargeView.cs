using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The postflop diagram opened on hover: one line per hit filter group (hands, share, average
    /// action profit), then the list of the hands.
    /// </summary>
    public class PostflopDiagramLargeView : StackPanel
    {
        public PostflopDiagramLargeView(PostflopDiagramDataProxy data, string heroname, IEnumerable<NoteGroup> noteGroups,
            StatisticsViewContext context, IEnumerable<HandViewData> hands, int filterId)
        {
            foreach (var cell in data.ListCellDataProxies.Where(x => x.HitedHandsCount != 0))
                this.AddTextBlock($"{cell.FilterGroup?.Abbreviation}: {cell.HitedHandsCount} ({100.0 * cell.HitedHandsCount / data.TotalHands:0.#}%), {cell.ActionProfitAverage:0.##}");

            if (hands != null)
                this.AddChild(new HandListView(hands, noteGroups, filterId));
        }
    }
}
