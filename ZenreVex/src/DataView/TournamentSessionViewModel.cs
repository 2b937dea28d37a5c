/*
 * Exposes one TournamentSession to WPF bindings through change-notifying properties. Init copies
 * the session's dates, win data, rebuys and currency. It builds a graph view model from each row's
 * summary and wraps the rows in an ObservableCollection with a ListCollectionView. Selecting a
 * tournament builds a HandsTabsViewModel from that tournament's hand data. The refresh command is
 * enabled only while IsRefreshRequired is true; running it clears the flag, reruns Init on the
 * stored session, and loads the new graph.
 */
using System;
using System.Windows.Input;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;
using ZenreVex.ParseAndProcess;
using Gurock.SmartInspect;
using ZenreVex.Common;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace ZenreVex.DataView
{
	public class TournamentSessionViewModel : ObservableObject
	{
		DateTime dateStarts;
		DateTime dateEnds;
		TimeSpan length;
		TournamentsWinData winningsData;
		Currencies currency;
		ObservableCollection<LastTournamentsReportRow> tournaments;
		ListCollectionView tournamentsView;
		TournamentsWinData summary;
		int totalRebuysCount;
		int tournamentsCount;
		TournamentsWinGraphReportViewModel graph;
		HandsTabsViewModel hands;
		LastTournamentsReportRow selectedTournament;
		bool isRefreshRequired;
		ICommand refreshCommand;

		public TournamentSessionViewModel(TournamentSession session, PlayersStatisticsData psd, IPlayersProvider players)
		{
			Init(session, psd, players);
			// Created after Init. IsRefreshRequired starts false, so the command starts disabled.
			RefreshCommand = new RelayCommand(RefreshAsync, CanRefresh);
		}

		/// <summary>
		/// Held so RefreshAsync can rebuild from the same objects; Init overwrites all three.
		/// </summary>
		public TournamentSession Session { get; set; }
		public PlayersStatisticsData Psd { get; set; }
		public IPlayersProvider Players { get; set; }
		
		void Init(TournamentSession newSession, PlayersStatisticsData psd, IPlayersProvider players)
		{
			Session = newSession;
			Psd = psd;
			Players = players;
			DateStarts = newSession.DateStarts;
			DateEnds = newSession.DateEnds;
			WinningsData = newSession.WinData;
			Length = newSession.DateEnds - newSession.DateStarts;
			// Init does not load the graph; RefreshAsync calls LoadAsync after rebuilding it.
			Graph = new TournamentsWinGraphReportViewModel(newSession.Tournaments.Select(x => x.Summary).ToList(), newSession.Currency);
			// A copy of the session's list, so rows added to the session later show only after
			// Init runs again.
			Tournaments = new ObservableCollection<LastTournamentsReportRow>(newSession.Tournaments);
			// A new view on each Init, so any sorting or filtering set on the previous view is
			// lost.
			TournamentsView = new ListCollectionView(Tournaments);
			TournamentsCount = Tournaments.Count;
			// Summary and WinningsData refer to the same TournamentsWinData object.
			Summary = newSession.WinData;
			TotalRebuysCount = newSession.RebuysCount;
			Currency = newSession.Currency;
		}

		public DateTime DateStarts
		{ 
			get
			{ 
				return dateStarts; 
			} 
			set
			{ 
				dateStarts = value; 
				RaisePropertyChanged("DateStarts"); 
			}
		}

		public DateTime DateEnds
		{ 
			get
			{ 
				return dateEnds; 
			} 
			set
			{ 
				dateEnds = value; 
				RaisePropertyChanged("DateEnds"); 
			} 
		}

		public TimeSpan Length
		{ 
			get
			{ 
				return length; 
			} 
			set
			{ 
				length = value; 
				RaisePropertyChanged("Length"); 
			} 
		}

		public TournamentsWinData WinningsData
		{ 
			get
			{ 
				return winningsData; 
			} 
			set
			{ 
				winningsData = value; 
				RaisePropertyChanged("WinningsData"); 
			}
		}
		
		public Currencies Currency
		{ 
			get
			{ 
				return currency; 
			} 
			set
			{ 
				currency = value; 
				RaisePropertyChanged("Currency"); 
			}
		}
		public ObservableCollection<LastTournamentsReportRow> Tournaments
		{ 
			get
			{ 
				return tournaments; 
			} 
			set
			{ 
				tournaments = value; 
				RaisePropertyChanged("Tournaments"); 
			}
		}
		public ListCollectionView TournamentsView
		{ 
			get
			{ 
				return tournamentsView; 
			} 
			set
			{ 
				tournamentsView = value; 
				RaisePropertyChanged("TournamentsView"); 
			}
		}
		public TournamentsWinData Summary
		{ 
			get
			{ 
				return summary; 
			} 
			set
			{ 
				summary = value; 
				RaisePropertyChanged("Summary"); 
			}
		}
		public int TotalRebuysCount
		{ 
			get
			{ 
				return totalRebuysCount; 
			} 
			set
			{ 
				totalRebuysCount = value; 
				RaisePropertyChanged("TotalRebuysCount"); 
			}
		}
		public int TournamentsCount
		{ 
			get
			{ 
				return tournamentsCount; 
			} 
			set
			{ 
				tournamentsCount = value; 
				RaisePropertyChanged("TournamentsCount"); 
			}
		}
		public TournamentsWinGraphReportViewModel Graph
		{ 
			get
			{ 
				return graph; 
			} 
			set
			{ 
				graph = value; 
				RaisePropertyChanged("Graph"); 
			}
		}
		public HandsTabsViewModel Hands
		{ 
			get
			{ 
				return hands; 
			} 
			set
			{ 
				hands = value; 
				RaisePropertyChanged("Hands"); 
			}
		}
		public LastTournamentsReportRow SelectedTournament
		{
			get 
			{
				return selectedTournament;
			}
			set
			{
				selectedTournament = value;
				RaisePropertyChanged("SelectedTournament");
				// Clearing the selection leaves the previous Hands in place.
				if (value != null)
				{
					// Matches hand data by TournamentInfo.Id. If ReportData is null, data is null,
					// and HandsTabsViewModel receives null.
					var data = Psd.ReportData?.TourneysDatas.Where(x => x.TournamentId == value.TournamentInfo.Id).ToList();
					Hands = new HandsTabsViewModel(data, Players, Psd, new BigPotPolicyTournaments());
				}
			}
		}
		public bool IsRefreshRequired
		{
			get
			{
				return isRefreshRequired;
			}
			set
			{
				isRefreshRequired = value;
				RaisePropertyChanged("IsRefreshRequired");
			}
		}
		/// <summary>
		/// The setter raises no change notification; the command is assigned only in the
		/// constructor.
		/// </summary>
		public ICommand RefreshCommand
		{
			get
			{
				return refreshCommand;
			}
			set
			{
				refreshCommand = value;
			}
		}


		private async void RefreshAsync()
		{
			// The flag is cleared first, so CanRefresh already reports false while the rebuild and
			// the graph load run.
			IsRefreshRequired = false;
			Init(Session, Psd, Players);
			// Init has just replaced Graph, so LoadAsync runs on the new instance.
			if (Graph != null)
				await Graph.LoadAsync();
        }


		/// <summary>
		/// Nothing in this class sets the flag to true; code outside it must set it before a
		/// refresh is possible.
		/// </summary>
		bool CanRefresh()
		{
			return IsRefreshRequired;
		}
	}
}
