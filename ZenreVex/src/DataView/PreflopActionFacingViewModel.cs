/*
 * Pairs a preflop action-facing value with a selection flag and a grid cell for grid display.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PreflopActionFacingViewModel
    {
        public PreflopActionFacing Action { get; set; }

        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected)
        {
            Action = action;
            IsSelected = isSelected;
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Not set by the constructor, so both default to zero.
        /// </summary>
        public int GridRow { get; set; }
        public int GridColumn { get; set; }

    }
}
