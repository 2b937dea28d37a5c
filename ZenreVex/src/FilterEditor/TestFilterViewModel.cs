/*
 * Runs a filter against stored hands on a background task, collecting matching hands in chunks for
 * display. Each search reads only hands whose id is above the highest one already processed, so a
 * later search resumes where the last stopped. The checker reports back through OnHandProcessed
 * and OnCaseFound under one shared lock, and a chunk's last match cancels the search until the
 * user asks for more. A timer refreshes the progress text every half second, and closing the
 * parent window stops it and cancels any running search.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor {
	public partial class TestFilterViewModel : ObservableObject, IFilterCheckObserver, IParentWindowClosingObserver {
		#region Constants

		/// <summary>
		/// Matches per chunk. Whenever the match count reaches a multiple of this value, the
		/// running search is cancelled.
		/// </summary>
		public static int HandsCountChunk = 50;

		#endregion

		#region Fields

		/// <summary>
		/// Incremented on the checker's thread under _lockObject; the progress timer reads it
		/// without the lock.
		/// </summary>
		public int HandsProcessedCount;

		/// <summary>
		/// Replaced at the start of each search. OnCaseFound reads it, so matches are expected only
		/// after a search has begun.
		/// </summary>
		public CancellationTokenSource CancellationTokenSource;

		private readonly DispatcherTimer _progressUpdateTimer;

		#endregion

		#region Member Variables

		private Filter _filter;
		public int CasesCount;
		public int OppsCount;
		/// <summary>
		/// Highest hand id reported so far; the next search asks the database only for hands with a
		/// greater id.
		/// </summary>
		public int _lastProcessedHandId;

		/// <summary>
		/// Guards the counters, the last id and the cancel decision across checker callbacks.
		/// </summary>
		public object _lockObject;
		private ObservableCollection<HandHitedTest> _cases;
		private ObservableCollection<HandHitedTest> _opportunities;
		private bool _isSearchingHands;
		private string _progressDetails;
		private bool _allHandsChecked;
		private bool _isParentWindowClosing;

		#endregion

		#region Properties
		public TestFilterViewModel(Filter filter) {
			Filter = filter;
			_lockObject = new object();
			Cases = new ObservableCollection<HandHitedTest>();
			Opportunities = new ObservableCollection<HandHitedTest>();
			// Ticks on the UI thread, so the progress text can be set there directly.
			_progressUpdateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
			_progressUpdateTimer.Tick += HandleProgressUpdateTimerTick;
			_progressUpdateTimer.Start();
		}

		public Filter Filter {
			get { return _filter; }
			set { _filter = value; }
		}
		public ObservableCollection<HandHitedTest> Cases {
			get { return _cases; }
			set {
				_cases = value;
				RaisePropertyChanged("Cases");
			}
		}
		public ObservableCollection<HandHitedTest> Opportunities {
			get { return _opportunities; }
			set {
				_opportunities = value;
				RaisePropertyChanged("Opportunities");
			}
		}
		/// <summary>
		/// true, если идет поиск рук
		/// </summary>
		public bool IsSearchingHands {
			get { return _isSearchingHands; }
			set {
				_isSearchingHands = value;
				RaisePropertyChanged("IsSearchingHands");
			}
		}
		public string ProgressDetails {
			get { return _progressDetails; }
			set {
				_progressDetails = value;
				RaisePropertyChanged("ProgressDetails");
			}
		}
		public bool AllHandsChecked {
			get { return _allHandsChecked; }
			set {
				_allHandsChecked = value;
				RaisePropertyChanged("AllHandsChecked");
			}
		}
		#endregion

		#region Public methods

		public ICommand FindMoreHandsCommand {
			get {
				return new RelayCommand(
					async () => {
						IsSearchingHands = true;
						CancellationTokenSource = new CancellationTokenSource();
						try {
							await Task.Factory.StartNew(() => FilterCheckHelper.CheckHands(new FilterCheckProxyConverter().Convert(Filter), DatabaseService.GetHandsWithIdGreaterThan(_lastProcessedHandId), this, CancellationTokenSource.Token, Workflow.Get<IRegHelper>()), CancellationTokenSource.Token);
							// Reached only when the check runs to completion. A cancellation,
							// whether from a full chunk or a closing window, is caught, so
							// AllHandsChecked stays false and more hands can be fetched later.
							AllHandsChecked = true;
						} catch (OperationCanceledException) {
						}

						IsSearchingHands = false;

					}, () => !IsSearchingHands && !AllHandsChecked
				);
			}
		}

		public void OnHandProcessed(Hand hand) {
			lock (_lockObject) {
				HandsProcessedCount++;

				// Keeps the maximum, so a hand reported out of order cannot move the resume point
				// back.
				if (_lastProcessedHandId < hand.IdInDatabase) {
					_lastProcessedHandId = hand.IdInDatabase;
				}
			}
		}

		public void OnCaseFound(Hand hand, string hitedPlayer) {
			lock (_lockObject) {
				// The checker may still report matches after a chunk was cancelled; these are
				// dropped without being counted.
				if (CancellationTokenSource.IsCancellationRequested) {
					return;
				}

				CasesCount++;

				// Every fiftieth match is added to Cases and then cancels the search, so the user
				// resumes with the next chunk.
				if (CasesCount % HandsCountChunk != 0) {
					DispatcherHelper.Invoke(() => {
						// Checked again on the UI thread because the window may have closed
						// before the queued add runs; a chunk's end keeps the matches it counted.
						if (_isParentWindowClosing) {
							return;
						}

						Cases.Add(new HandHitedTest { Hand = hand, HitedPlayer = hitedPlayer });
					}, DispatcherPriority.Normal);
					return;
				}

				// With a chunk of 50, matches 50, 100 and so on land here. Cancelling while the
				// lock is still held makes every later callback see the cancellation.
				DispatcherHelper.Invoke(() => Cases.Add(new HandHitedTest { Hand = hand, HitedPlayer = hitedPlayer }), DispatcherPriority.Normal);

				// останавливаем поиск
				CancellationTokenSource.Cancel();
			}
		}

		/// <summary>
		/// Opportunities are reported by the checker but ignored here.
		/// </summary>
		public void OnOpportunitiyFound(Hand hand, string hitedPlayer) {
		}

		#endregion

		#region Private methods

		private void HandleProgressUpdateTimerTick(object sender, EventArgs e) {
			// Shows matches over hands processed, for example 12/340.
			ProgressDetails = String.Format("{0}/{1}", CasesCount, HandsProcessedCount);
		}

		/// <summary>
		/// Имплементация IParentWindowClosingObserver
		/// </summary>
		public void OnParentWindowClosing() {
			_progressUpdateTimer.Stop();
			_isParentWindowClosing = true;
			// The null check covers a window that closes before any search has created a token.
			CancellationTokenSource?.Cancel();
		}
		#endregion
	}
}
