/*
 * View model that mirrors a background worker's state for WPF binding. The start command runs the
 * worker's Start on a separate task, and the stop command calls its Stop; CanStart and CanStop
 * gate both on IsWorking and IsStopping. Lifecycle handlers marshal state changes to the UI thread
 * through DispatcherHelper and start or stop a dispatcher timer. That timer's ticks copy progress
 * values from the IWorkerProgressProvider into the properties that raise change notifications.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Import;
using Microsoft.Practices.Prism.Commands;


namespace ZenreVex.Common
{
	public class WorkerViewModel : ObservableObject
	{
		private Worker _worker;

		private IWorkerProgressProvider _IWorkerProgressProvider;

		private DispatcherTimer _progressUpdateTimer;
		private static int Interval = 500;
		private bool _isWorking;
		private bool _isStopping;
		private bool _isCompleted;
		private bool _isPerformingProgresslessOperation;
		private double _progressPercents;
		private string _progressDetails;
		private string _elapsedTimeString;
		private string _currentOperationDescription;

		public Worker Worker
		{
			get => this._worker;
			set => this._worker = value;
		}

		public IWorkerProgressProvider IWorkerProgressProvider
		{
			get => this._IWorkerProgressProvider;
			set => this._IWorkerProgressProvider = value;
		}

		public double ProgressPercents
		{
			get => this._progressPercents;
			set
			{
				this._progressPercents = value;
				this.RaisePropertyChanged(nameof(ProgressPercents));
			}
		}

		public string ProgressDetails
		{
			get => this._progressDetails;
			set
			{
				this._progressDetails = value;
				this.RaisePropertyChanged(nameof(ProgressDetails));
			}
		}

		public string ElapsedTimeString
		{
			get => this._elapsedTimeString;
			set
			{
				this._elapsedTimeString = value;
				this.RaisePropertyChanged(nameof(ElapsedTimeString));
			}
		}

		public string CurrentOperationDescription
		{
			get => this._currentOperationDescription;
			set
			{
				this._currentOperationDescription = value;
				this.RaisePropertyChanged(nameof(CurrentOperationDescription));
			}
		}

		public bool IsCompleted
		{
			get => this._isCompleted;
			set
			{
				this._isCompleted = value;
				this.RaisePropertyChanged(nameof(IsCompleted));
			}
		}

		public bool IsPerformingProgresslessOperation
		{
			get => this._isPerformingProgresslessOperation;
			set
			{
				this._isPerformingProgresslessOperation = value;
				this.RaisePropertyChanged(nameof(IsPerformingProgresslessOperation));
			}
		}

		public bool IsWorking
		{
			get => this._isWorking;
			set
			{
				this._isWorking = value;
				this.RaisePropertyChanged(nameof(IsWorking));
			}
		}

		public bool IsStopping
		{
			get => this._isStopping;
			set
			{
				this._isStopping = value;
				this.RaisePropertyChanged(nameof(IsStopping));
			}
		}

		/// <summary>
		/// CanStart and CanStop are passed as the can-execute predicates, so the commands' enabled
		/// state follows IsWorking and IsStopping.
		/// </summary>
		private void InitializeCommands()
		{
			this.StartCommand = new RelayCommand(this.StartExecute, this.CanStart);
			this.StopCommand = new RelayCommand(this.StopExecute, this.CanStop);
		}

		public ICommand StartCommand { get; set; }
		public ICommand StopCommand { get; set; }

		/// <summary>
		/// Wraps StartAsync in async void so it fits the command's parameterless action.
		/// </summary>
		public virtual async void StartExecute()
		{
			await this.StartAsync();
		}

		public virtual async Task StartAsync()
		{
			// IsWorking is set before the worker is launched, so CanStart turns false at once and
			// blocks a second start while the task spins up.
			this.IsWorking = true;
			// Worker.Start runs on a task, keeping the UI thread free; the await resumes once
			// Start returns.
			await Task.Factory.StartNew(Worker.Start);
		}

                public virtual void StopExecute()
                {
                        // Setting IsStopping first makes CanStop false, so a repeated stop request
                        // is gated while the worker winds down.
                        IsStopping = true;
                        Worker.Stop();
                }

                /// <summary>
                /// Copies a snapshot of the provider's values into the bindable properties; each
                /// setter raises its notification even when the value is unchanged.
                /// </summary>
                private void UpdateProgress()
                {
			this.ProgressPercents = this.IWorkerProgressProvider.ProgressPercents;

			this.CurrentOperationDescription = this.IWorkerProgressProvider.CurrentOperationDescription;
			this.IsPerformingProgresslessOperation = this.IWorkerProgressProvider.PerformingProgresslessOperation;

			this.ProgressDetails = this.IWorkerProgressProvider.ProgressDetails;

			var elapsedTime = this.IWorkerProgressProvider.ElapsedTime;
			// Hours are the truncated total, and minutes and seconds are unpadded: 26 h 5 min 3 s
			// gives "26:5:3".
			this.ElapsedTimeString = $"{(int)elapsedTime.TotalHours}:{elapsedTime.Minutes}:{elapsedTime.Seconds}";
		}

		/// <summary>
		/// Runs on the dispatcher because the bound properties and the DispatcherTimer belong to
		/// the UI thread; clearing IsCompleted lets a rerun start from a fresh state.
		/// </summary>
		private void StartingOperation()
		{
			DispatcherHelper.Invoke(() =>
			{
				this.IsWorking = true;
				this.IsCompleted = false;
				_progressUpdateTimer.Start();
			}, DispatcherPriority.Normal);
		}

		private void CancelAllowed()
		{
			DispatcherHelper.Invoke(() => { this.IsStopping = true; }, DispatcherPriority.Normal);
		}

		private void WorkingCanceled()
		{
			DispatcherHelper.Invoke(() =>
			{
				this.IsWorking = false;
				this.IsStopping = false;
				_progressUpdateTimer.Stop();
			}, DispatcherPriority.Normal);
		}

		/// <summary>
		/// Unlike WorkingCanceled, this also sets IsCompleted, which lets the view tell a finished
		/// run from a stopped one.
		/// </summary>
		private void OperationCompleted()
		{
			DispatcherHelper.Invoke(() =>
			{
				this.IsWorking = false;
				this.IsStopping = false;
				this.IsCompleted = true;
				_progressUpdateTimer.Stop();
			}, DispatcherPriority.Normal);
		}

		private void ProgressUpdateTimer_OnTick(object sender, EventArgs e)
		{
			this.UpdateProgress();
		}

		private bool CanStart()
		{
			return !this.IsWorking;
		}

		/// <summary>
		/// Stop is offered only while working and not already stopping.
		/// </summary>
		private bool CanStop()
		{
			return this.IsWorking && !this.IsStopping;
		}
	}
}
