/*
 * Backs a dialog where the user pastes a hand history. OK parses the text and closes the dialog
 * with success only when a hand comes back, storing the raw text as the result. Cancel just raises
 * the cancel event. Both events are invoked directly, so a handler must be attached before either
 * command runs.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;

namespace ZenreVex.Replayer
{
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        public event Action DialogSuccess;
        public event Action DialogCanceled;

        private string _dialogResult;

        public string DialogResult
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }


        private string _handHistory;
        public string HandHistory
        {
            get { return _handHistory; }
            set
            {
                _handHistory = value;
                RaisePropertyChanged("HandHistory");
            }
        }


        public System.Windows.Input.ICommand OkCommand
        {
            // Each read of the property builds a new command object.
            get { return new RelayCommand(Ok); }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get { return new RelayCommand(Cancel); }
        }

        private void Ok()
        {
            Hand hand = null;
            // Blank or whitespace-only input still closes the dialog as a success, but with an
            // empty result, which callers tell from the null of a cancel.
            if (string.IsNullOrWhiteSpace(HandHistory))
            {
                DialogResult = string.Empty;
                DialogSuccess();
                return;
            }
            try
            {
                // A null result and a thrown exception end the same way: the same error message is
                // shown, DialogResult is left unset, and the dialog stays open.
                hand = Hand.FromHandHistory(HandHistory, null, null, null, false);
                if (hand == null)
                    Workflow.Get<IMessageDialogService>().ShowOkDialog("Parsing error");
            }
            catch (Exception ex)
            {
                LogSessions.Replayer.LogException("Can't parse handhistory given by user", ex);
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Parsing error");
            }

            if (hand != null)
            {
                // The parsed hand is discarded; only the raw text goes back as the result.
                DialogResult = HandHistory;
                DialogSuccess();
            }
        }

        private void Cancel()
        {
            DialogCanceled();
        }
    }
}
