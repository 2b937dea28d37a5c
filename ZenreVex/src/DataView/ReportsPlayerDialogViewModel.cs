/*
 * A dialog view model whose event passes a ReportsPlayersDialogResult to subscribers when the
 * selected players change.
 */
using System;
using Common;

namespace ZenreVex.DataView
{
    public class ReportsPlayerDialogViewModel : ObservableObject
    {
        public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged;

        public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
        {
            
        }
    }
}
