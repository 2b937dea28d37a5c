/*
 * Picks the drag adorner template for a tree drag: EntityTemplate when the drag carries both a
 * Filter and an ITreeItem list of at most one item, MultiSelectionTemplate otherwise.
 */
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Common
{
    public abstract class AdornerTemplateConverter
    {
        public abstract DataTemplate Convert(DragInfo dragInfo);
    }

    public class TreeDragAdornerConverter : AdornerTemplateConverter
    {
        public DataTemplate EntityTemplate { get; set; }

        public DataTemplate MultiSelectionTemplate { get; set; }

        public override DataTemplate Convert(DragInfo dragInfo)
        {
            // An empty list still yields EntityTemplate, since only counts above one fall back.
            if (dragInfo.GetData<ZenreVex.Model.Filter>() == null
                || dragInfo.GetData<List<ITreeItem>>() == null
                || dragInfo.GetData<List<ITreeItem>>().Count > 1)
                return MultiSelectionTemplate;

            return EntityTemplate;
        }
    }
}
