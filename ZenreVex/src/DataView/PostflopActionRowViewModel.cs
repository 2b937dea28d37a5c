/*
 * Holds a PostflopActionRows value together with a selection flag and a grid position, and
 * displays it by expanding the row's string through ActionStampToFullActionsString.
 */
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PostflopActionRowViewModel
    {
        public PostflopActionRows Row { get; set; }

        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
        }

        public int GridRow { get; set; }

        public int GridColumn { get; set; }

        public override string ToString()
        {
            return Row.ToString().ActionStampToFullActionsString();
        }

        public bool IsSelected { get; set; }
    }
}
