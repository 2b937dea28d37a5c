/*
 * Base for report view models that keeps a report's date range and filter in ConfigReports and
 * reruns the report whenever either changes. The constructor loads both settings for this report
 * type and tourney flag. It also wires the date range dialog's event and the filter dialog back to
 * this object. Each change follows the same sequence: store the new setting and save the
 * configuration. Then cancel any running update if the report is not yet marked updated, clear
 * IsUpdated and call the derived class's Update.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public abstract class ReportViewModel : ObservableObject, IReportFilterChangedObserver
    {
        /// <summary>
        /// DateRangeDialog's model is set before LastAppliedDateRange reads it back, so the last
        /// applied range starts out equal to the saved one.
        /// </summary>
        protected ReportViewModel(ReportTypes type, bool isTourney, PlayersStatisticsData psd)
        {
            Type = type;
            IsTourney = isTourney;
            Psd = psd;
            Name = type.GetName();
            DateRangeDialog = new ReportDateRangeViewModel();
            DateRangeDialog.SetModel(ConfigReports.I.GetDateRange(type, isTourney));
            DateRangeDialog.LastAppliedDateRange = DateRangeDialog.GetModel();
            DateRangeDialog.DateRangeChanged += DateRangeDialogOnCloseClicked;
            // Passing this as the observer is how filter edits reach OnReportFilterChanged.
            FilterDialog = new ReportFilterDialogViewModel(ConfigReports.I.GetReportFilter(type, isTourney), this, isTourney);
        }

        public abstract void Update();

        public ReportTypes Type { get; set; }

        public ReportDateRangeViewModel DateRangeDialog { get; set; }

        public bool IsUpdatingCanceled { get; set; }

        public bool IsTourney { get; set; }

        /// <summary>
        /// CancelUpdating treats a null value as nothing to cancel.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource;

        public PlayersStatisticsData Psd { get; set; }

        public string Name { get; set; }

        private bool isUpdating;

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsUpdating
        {
            get { return isUpdating; }
            set
            {
                isUpdating = value;
                RaisePropertyChanged("IsUpdating");
            }
        }

        private bool isUpdated;

        public bool IsUpdated
        {
            get { return isUpdated; }
            set
            {
                isUpdated = value;
                RaisePropertyChanged("IsUpdated");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DateRangeDialogOnCloseClicked(ReportDateRange dateRange)
        {
            ConfigReports.I.SetDateRange(Type, dateRange, IsTourney);
            ConfigReports.I.Save();

            // Both branches clear IsUpdated and rerun Update. Only when the report is not yet
            // updated, so an earlier run may still be in progress, is that run's token cancelled
            // first.
            if (IsUpdated)
            {
                IsUpdated = false;
                Update();
            }
            else
            {
                CancelUpdating();
                IsUpdated = false;
                Update();
            }
        }

        public ReportFilterDialogViewModel FilterDialog { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelUpdating()
        {
            if (CancellationTokenSource != null)
            {
                CancellationTokenSource.Cancel();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Type.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReportFilterChanged(ReportFilter reportFilter)
        {
            ConfigReports.I.SetReportFilter(Type, IsTourney, reportFilter);
            ConfigReports.I.Save();
            // Same sequence as for a date range change: a pending run is cancelled only when
            // IsUpdated is false.
            if (IsUpdated)
            {
                IsUpdated = false;
                Update();
            }
            else
            {
                CancelUpdating();
                IsUpdated = false;
                Update();
            }
        }
    }
}
