/*
 * Rebuilds the win graph for either tournament or cash hands. Update reads the saved filter and
 * date range, then filters the shared report data on a worker thread while holding a lock on it.
 * It loads a new WinGraphReportViewModel there and publishes it through WinGraph, unless a later
 * Update has started in the meantime.
 */
using ZenreVex.DataModel;
using System.Collections.Generic;
using ZenreVex.Config;
using System;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public class GraphReportViewModel : ReportViewModel
    {
        #region Properties

        private WinGraphReportViewModel _winGraph;
        public WinGraphReportViewModel WinGraph
        {
            get { return _winGraph; }
            set { _winGraph = value; RaisePropertyChanged("WinGraph"); }
        }

        #endregion Properties

        public GraphReportViewModel(bool isTourney, PlayersStatisticsData psd = null)
            : base(ReportTypes.Graphs, isTourney, psd)
        {
        }

        public async override void Update()
        {
            // Without loaded report data nothing is rebuilt, and the updating flags stay as they
            // were.
            if (Psd?.ReportData == null)
                return;

            IsUpdated = false;
            IsUpdating = true;
            // The previous rebuild is cancelled so its result does not replace this one's.
            CancellationTokenSource?.Cancel();
            CancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = CancellationTokenSource.Token;
            ReportFilter filter = ConfigReports.I.GetReportFilter(Type, IsTourney);
            // Tournaments test the whole filter, while cash games test only its hand-data part.
            // When the filter matches every hand, no helper is built, and the short-circuit in the
            // Where below never calls it.
            bool isFilterHitsAllHands = IsTourney ? filter.HitsAllHands() : filter.ReportHandDataFilter.HitsAllHands();
            ReportFilterHelper reportFilterHelper = isFilterHitsAllHands ? null : new ReportFilterHelper(filter, IsTourney, Psd);
            ReportDateRange dateRange = DateRangeDialog.GetModel();

            WinGraphReportViewModel results = await Task.Factory.StartNew(() =>
            {
                lock (Psd)
                {
                    List<ReportHandData> data = (IsTourney ? Psd.ReportData.TourneysDatas : Psd.ReportData.CashDatas).Where(x => ((isFilterHitsAllHands || reportFilterHelper.ProcessReportHandData(x)) && dateRange.Hits(x.Date))).ToList();
                    WinGraphReportViewModel winGraph = new WinGraphReportViewModel(data);
                    winGraph.Load();
                    return winGraph;
                }
            });

            // If a newer Update cancelled this token, the stale graph is dropped and IsUpdating is
            // left for that newer call to clear.
            if (token.IsCancellationRequested) return;
            WinGraph = results;
            IsUpdating = false;
            IsUpdated = true;
        }
    }
}
