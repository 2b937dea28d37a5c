/*
 * Holds an integer index and raises a change notification on every assignment, even when the value
 * stays the same.
 */
using System;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableThumbViewModel : global::Common.ObservableObject
    {
        private int index;
        public int Index
        {
            get => index;
            set
            {
                index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }
    }
}
