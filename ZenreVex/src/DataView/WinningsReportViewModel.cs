using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Winnings report: the player's cash or tourney hands, filtered and limited to the date range,
    /// grouped into one row per group of the report group policy plus a summary of all hands.
    /// </summary>
    public class WinningsReportViewModel : ReportViewModel
    {
        private readonly IReportGroupPolicy reportGroupPolicy;
        private ReportFilterHelper reportFilterHelper;
        private WinningsData summary;

        public IPlayersProvider Players { get; set; }
        public IReportRowTitleConverter IReportRowTitleConverter { get; set; }
        public ICustomSorter FirstColumnSorter { get; set; }
        public string FirstColumnHeader { get; set; }

        public ObservableCollection<WinningsReportRow> Rows { get; } = new ObservableCollection<WinningsReportRow>();

        public ListCollectionView RowsView { get; }

        public WinningsData Summary
        {
            get { return summary; }
            set
            {
                summary = value;
                RaisePropertyChanged("Summary");
            }
        }

        public RelayCommand<WinningsReportRow> ShowHandsCommand { get; }

        public WinningsReportViewModel(ReportTypes type, IReportGroupPolicy reportGroupPolicy, ICustomSorter firstColumnSorter, bool isTourney,
            IPlayersProvider players, IReportRowTitleConverter reportRowTitleConverter, PlayersStatisticsData psd)
            : base(type, isTourney, psd)
        {
            this.reportGroupPolicy = reportGroupPolicy;
            FirstColumnSorter = firstColumnSorter;
            Players = players;
            IReportRowTitleConverter = reportRowTitleConverter;
            FirstColumnHeader = type.GetFirstColumnHeader();
            RowsView = new ListCollectionView(Rows);
            if (firstColumnSorter != null)
                RowsView.CustomSort = firstColumnSorter;
            ShowHandsCommand = new RelayCommand<WinningsReportRow>(row =>
            {
                if (row != null)
                    WindowPositionHelper.SetOpenInCenterMouse(new HandsTabsWindow { DataContext = new HandsTabsViewModel(row.ReportHandDatas, Players, Psd, IsTourney ? (IBigPotPolicy)new BigPotPolicyTournaments() : new BitPotPolicyByPotSize()) }).Show();
            });
        }

        public override async void Update()
        {
            if (Psd?.ReportData == null)
                return;

            IsUpdated = false;
            IsUpdating = true;
            // The previous rebuild is cancelled so its result does not replace this one's.
            CancellationTokenSource?.Cancel();
            CancellationTokenSource = new CancellationTokenSource();
            var token = CancellationTokenSource.Token;
            var filter = ConfigReports.I.GetReportFilter(Type, IsTourney);
            bool hitsAll = IsTourney ? filter.HitsAllHands() : filter.ReportHandDataFilter.HitsAllHands();
            reportFilterHelper = hitsAll ? null : new ReportFilterHelper(filter, IsTourney, Psd);
            var dateRange = DateRangeDialog.GetModel();
            WinningsData total = null;
            var rows = await Task.Factory.StartNew(() =>
            {
                lock (Psd)
                    return GetRows(Psd.ReportData, token, dateRange, reportGroupPolicy, out total);
            });

            if (token.IsCancellationRequested) return;
            if (rows != null)
            {
                Rows.Clear();
                Rows.AddRange(rows);
                Summary = total;
            }

            IsUpdating = false;
            IsUpdated = true;
        }

        /// <summary>
        /// Returns null when cancelled. Hands whose group is null count in the summary only.
        /// </summary>
        protected virtual List<WinningsReportRow> GetRows(PlayerReportData playerReportData, CancellationToken cancellationToken,
            ReportDateRange dateRange, IReportGroupPolicy groupPolicy, out WinningsData summary)
        {
            summary = new WinningsData(IsTourney);
            var rows = new Dictionary<object, WinningsReportRow>();
            foreach (var data in IsTourney ? playerReportData.TourneysDatas : playerReportData.CashDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;

                if (!dateRange.Hits(data.Date) || reportFilterHelper != null && !reportFilterHelper.ProcessReportHandData(data))
                    continue;

                summary.Add(data);
                var group = groupPolicy.GetGroup(data);
                if (group == null)
                    continue;

                if (rows.TryGetValue(group, out var row))
                {
                    row.WinningsData.Add(data);
                    row.ReportHandDatas.Add(data);
                }
                else
                {
                    rows.Add(group, new WinningsReportRow
                    {
                        Title = group,
                        ReportHandDatas = new List<ReportHandData> { data },
                        WinningsData = new WinningsData(data),
                    });
                }
            }

            return rows.Values.ToList();
        }
    }
}
