/*
 * Pairs a preflop action row with selection state and a grid cell for grid display.
 */
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PreflopActionRowViewModel
    {
        public PreflopActionRows Row { get; set; }

        public PreflopActionRowViewModel(PreflopActionRows row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
        }

        public int GridRow { get; set; }
        public int GridColumn { get; set; }
        public bool IsSelected { get; set; }

        public override string ToString()
        {
            // The row's own ToString text is treated as an action stamp and expanded by
            // ActionRowsHelper.
            return ActionRowsHelper.ActionStampToFullActionsString(Row.ToString());
        }
    }
}
