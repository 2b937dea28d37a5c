/*
 * Polls an IProgressProvider on the dispatcher and republishes its values as change-notifying
 * properties for binding. The constructor stores the provider, builds a DispatcherTimer whose Tick
 * calls HandleProgress, reads once right away, and then starts the timer with IsWorking set to
 * true. Each read copies the details, description, percent, progressless flag and elapsed time,
 * with the time formatted as hours:minutes:seconds. StopProgress clears IsWorking and stops
 * polling. StartProgress is private and is called only from the constructor, so a stopped instance
 * is not restarted by this class.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    public class ProgressViewModel : ObservableObject
    {
        /// <summary>
        /// Reads the provider every update interval from now on.
        /// </summary>
        public ProgressViewModel(IProgressProvider progressProvider)
        {
            IProgressProvider = progressProvider;
            // The static constructor has already run before any instance is built, so _updatesRate
            // is 500 here and the provider is read twice a second.
            _progressUpdateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(_updatesRate) };
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so every
            // property change from polling is raised on that thread.
            _progressUpdateTimer.Tick += (s, e) => HandleProgress();
            // This first read fills the properties without waiting 500 ms for the first tick. It
            // also dereferences the provider at once, so progressProvider must not be null.
            HandleProgress();
            StartProgress();
        }

        /// <summary>
        /// HandleProgress reads this property on every tick, so a provider assigned later is used
        /// from the next tick on.
        /// </summary>
        public IProgressProvider IProgressProvider
        {
            get { return _progressProvider; }
            set { _progressProvider = value; }
        }

        public string ProgressDetails
        {
            get { return _progressDetails; }
            set
            {
                _progressDetails = value;
                RaisePropertyChanged("ProgressDetails");
            }
        }

        /// <summary>
        /// The text of the operation in progress; a change is raised under this property's name.
        /// </summary>
        public string CurrentOperationDesctription
        {
            get { return _currentOperationDescription; }
            set
            {
                _currentOperationDescription = value;
                RaisePropertyChanged("CurrentOperationDesctription");
            }
        }

        public string ElapsedTimeString
        {
            get { return _elapsedTimeString; }
            set
            {
                _elapsedTimeString = value;
                RaisePropertyChanged("ElapsedTimeString");
            }
        }

        public double ProgressPercents
        {
            get { return _progressPercents; }
            set
            {
                _progressPercents = value;
                RaisePropertyChanged("ProgressPercents");
            }
        }

        public bool PerformingProgresslessOperation
        {
            get { return _performingProgresslessOperation; }
            set
            {
                _performingProgresslessOperation = value;
                RaisePropertyChanged("PerformingProgresslessOperation");
            }
        }

        /// <summary>
        /// Whether we are currently operating some progress thingy.
        /// </summary>
        public bool IsWorking
        {
            get { return _isWorking; }
            set
            {
                _isWorking = value;
                RaisePropertyChanged("IsWorking");
            }
        }

        static ProgressViewModel()
        {
            _updatesRate = 500;
        }

        private void HandleProgress()
        {
            ProgressDetails = this.IProgressProvider.ProgressDetails;
            CurrentOperationDesctription = this.IProgressProvider.CurrentOperationDescription;
            ProgressPercents = this.IProgressProvider.ProgressPercents;

            PerformingProgresslessOperation = this.IProgressProvider.PerformingProgresslessOperation;

            TimeSpan eTime = this.IProgressProvider.ElapsedTime;
            // The hh specifier shows only the hours component, so whole days are not shown: 1 day,
            // 2 h, 3 min, 4 s displays as 02:03:04.
            ElapsedTimeString = eTime.ToString(@"hh\:mm\:ss");
        }

        private void StartProgress()
        {
            IsWorking = true;
            _progressUpdateTimer.Start();
        }

        public void StopProgress()
        {
            // The values from the last read stay in the properties after the timer stops.
            IsWorking = false;
            _progressUpdateTimer.Stop();
        }

        private IProgressProvider _progressProvider;

        /// <summary>
        /// Our private <see cref="ProgressDetails"/>
        /// </summary>
        private string _progressDetails;

        /// <summary>
        /// Our private <see cref="CurrentOperationDesctription"/>
        /// </summary>
        private string _currentOperationDescription;

        /// <summary>
        /// Our private <see cref="ElapsedTimeString"/>
        /// </summary>
        private string _elapsedTimeString;

        /// <summary>
        /// Our private <see cref="ProgressPercents"/>
        /// </summary>
        private double _progressPercents;
        
        /// <summary>
        /// Our private <see cref="PerformingProgresslessOperation"/>
        /// </summary>
        private bool _performingProgresslessOperation;

        /// <summary>
        /// Our private <see cref="IsWorking"/>
        /// </summary>
        private bool _isWorking;

        private DispatcherTimer _progressUpdateTimer;

        /// <summary>
        /// Interval between updates.
        /// </summary>
        private static int _updatesRate;
    }
}
