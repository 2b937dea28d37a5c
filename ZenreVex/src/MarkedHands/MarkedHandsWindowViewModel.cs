/*
 * Keeps an observable list of marked hands in step with the HandMarked and HandUnmarked events. It
 * also keeps an undo stack of unmarked hands. Hands are matched by GameNumber together with Room.
 * The provider's hands load on a worker thread, and each add is marshalled onto the dispatcher.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsWindowViewModel : ObservableObject
    {
        private IMarkedHandsProvider markedHandsProvider;
        private List<Hand> undoMarkedHands;

        public MarkedHandsWindowViewModel()
        {
            markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
            undoMarkedHands = new List<Hand>();
            MarkedHands = new ObservableCollection<Hand>();
            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe(OnHandMarked);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe(OnHandUnmarked);
            // Loading runs in the background, so event hands can reach the list before the loaded
            // hands do.
            System.Threading.Tasks.Task.Run(LoadMarkedHands);
        }

        private ObservableCollection<Hand> markedHands;
        public ObservableCollection<Hand> MarkedHands
        {
            get { return markedHands; }
            set
            {
                markedHands = value;
                RaisePropertyChanged(nameof(MarkedHands));
            }
        }

        public ICommand UndoCommand => new RelayCommand(InvokeUndo, IsEnabledUndo);

        private void LoadMarkedHands()
        {
            markedHandsProvider.GetMarkedHands().ForEach(hand => LoadHand(hand));
        }

        private void LoadHand(Hand x)
        {
            // The add is dispatched at Background priority, so loaded hands are appended one by
            // one while the UI stays responsive.
            DispatcherHelper.Invoke(() => MarkedHands.Add(x), DispatcherPriority.Background);
        }

        private void OnHandUnmarked(Hand hand)
        {
            // The hand is pushed onto the undo stack before it leaves the list, so it can be
            // re-marked later.
            undoMarkedHands.Add(hand);
            MarkedHands.RemoveAll(x => x.GameNumber == hand.GameNumber && x.Room == hand.Room);
        }

        private void OnHandMarked(Hand hand)
        {
            // Removing every undo entry for a hand that has been marked again keeps undo from
            // re-marking it a second time.
            if (IsEnabledUndo())
                undoMarkedHands.RemoveAll(x => x.GameNumber == hand.GameNumber && x.Room == hand.Room);

            // The duplicate check keeps a hand that is already listed from being added twice; new
            // hands go to the top.
            if (!MarkedHands.Any(x => x.GameNumber == hand.GameNumber && x.Room == hand.Room))
                MarkedHands.Insert(0, hand);
        }

        private void InvokeUndo()
        {
            // Re-marks the most recently unmarked hand. The hand leaves the undo stack only when
            // its HandMarked event arrives in OnHandMarked.
            markedHandsProvider.Mark(undoMarkedHands.Last());
        }

        private bool IsEnabledUndo()
        {
            return undoMarkedHands.Count > 0;
        }
    }
}
