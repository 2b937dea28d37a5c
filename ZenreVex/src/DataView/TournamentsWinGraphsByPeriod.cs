/*
 * Tab control that sorts tournament summaries into all-time, six-month, three-month and last-month
 * lists by days since each summary started, then adds one win-graph tab per non-empty list.
 * CreatePeriodSummaries fills the four list fields, which must already exist, and CreateTabs reads
 * them. FirstCreateTabs runs CreateTabs through the dispatcher at Normal priority.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class TournamentsWinGraphsByPeriod : MaterialDalronexDesign.MaterialTabControl
	{
		/// <summary>
		/// Resolved from application resources on first use, so Application.Current must be set by
		/// then and FindResource throws if the key is missing.
		/// </summary>
		private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

		List<PlayerTournamentSummary> lastSixMonths;
		List<PlayerTournamentSummary> lastThreeMonths;
		List<PlayerTournamentSummary> lastMonth;
		List<PlayerTournamentSummary> allTime;
		private void CreatePeriodSummaries(PlayerTournamentSummaries playerTournamentSummaries)
		{
			double d;
			foreach (PlayerTournamentSummary playerTournamentSummary in playerTournamentSummaries.GetAllSummaries())
			{
				// Age is measured against the local clock, so a summary dated in the future has
				// negative days and falls into every list.
				var timeSpan = DateTime.Now - playerTournamentSummary.DateStart;
				d = timeSpan.TotalDays;
				allTime.Add(playerTournamentSummary);
				// The thresholds nest, so a summary is added to each list whose limit it meets.
				// For example, one 45 days old goes into allTime, lastSixMonths and
				// lastThreeMonths, but not lastMonth.
				if (d < 182)
				{
					lastSixMonths.Add(playerTournamentSummary);
					if (d < 92)
					{
						lastThreeMonths.Add(playerTournamentSummary);
						if (d < 31)
						{
							lastMonth.Add(playerTournamentSummary);
						}
					}
				}
			}
		}

		private void CreateTabs()
		{
			// Styling and minimum size are applied before any tab is added, so the control keeps
			// its look even when no list has entries and no tabs appear.
			this.Background = "#2c2c2c".ToBrush();
			this.Style = ManualPopupStyle.Value;
			MinWidth = 800;
			MinHeight = 600;

			if (allTime.Count > 0)
			{
				// Each tab gets its own view model in the main currency, passed both as the view's
				// DataContext and as the LoadingControl's IRequireLoad.
				var data = new TournamentsWinGraphReportViewModel(allTime, ConfigCurrencies.I.MainCurrency);
				Items.Add(new TabItem
				{
					Header = Properties.Common.AllTime,
					Content = new LoadingControl
					{
						Content = new TournamentsWinGraphReportView { DataContext = data },
						IRequireLoad = data
					}.WithMargin(20, 20, 20, 20)
				});
			}

			if (lastSixMonths.Count > 0)
			{
				TournamentsWinGraphReportViewModel data = new TournamentsWinGraphReportViewModel(lastSixMonths, ConfigCurrencies.I.MainCurrency);
				Items.Add(new TabItem
				{
					Header = Properties.Common.SixMonths,
					Content = new LoadingControl
					{
						Content = new TournamentsWinGraphReportView { DataContext = data },
						IRequireLoad = data
					}.WithMargin(20, 20, 20, 20)
				});
			}

			if (lastThreeMonths.Count > 0)
			{
				TournamentsWinGraphReportViewModel data = new TournamentsWinGraphReportViewModel(lastThreeMonths, ConfigCurrencies.I.MainCurrency);
				Items.Add(new TabItem
				{
					Header = Properties.Common.ThreeMonths,
					Content = new LoadingControl
					{
						Content = new TournamentsWinGraphReportView { DataContext = data },
						IRequireLoad = data
					}.WithMargin(20, 20, 20, 20)
				});
			}

			if (lastMonth.Count > 0)
			{
				TournamentsWinGraphReportViewModel data = new TournamentsWinGraphReportViewModel(lastMonth, ConfigCurrencies.I.MainCurrency);
				Items.Add(new TabItem
				{
					Header = Properties.Common.LastMonth,
					Content = new LoadingControl
					{
						Content = new TournamentsWinGraphReportView { DataContext = data },
						IRequireLoad = data
					}.WithMargin(20, 20, 20, 20)
				});
			}
		}

		private DispatcherOperation FirstCreateTabs(Task task)
		{
			// Returns the DispatcherOperation so callers can wait for the tabs to be built on the
			// UI thread.
			return DispatcherHelper.Invoke(CreateTabs, DispatcherPriority.Normal);
		}
	}
}
