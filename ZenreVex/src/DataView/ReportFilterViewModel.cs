/*
 * Wraps a report filter for editing by building child view models for hand data, tournament info
 * and the rebuys range, each of which takes this object as its observer. Whenever a child reports
 * a change, the matching callback rebuilds the whole filter with GetModel and passes it to the
 * observer given at construction. SetModel sets a flag while it replaces the children, so any
 * callback that arrives during a reload is dropped instead of forwarded.
 */
namespace ZenreVex.DataView
{
    public class ReportFilterViewModel : global::Common.ViewModelBase<ReportFilter>, IReportHandDataFilterChangedObserver, ITournamentFilterChangedObserver, Common.IRangeChangedObserver
    {
        public ReportFilterViewModel(ReportFilter model, IReportFilterChangedObserver reportFilterChangedObserver, bool isTourney) : base(model)
        {
            ReportFilterChangedObserver = reportFilterChangedObserver;
            // The tournament section is shown only for tournament reports, while the hand data
            // section is always shown.
            IsTournamentInfoFilterVisible = isTourney;
            IsReportHandDataFilterVisibble = true;
        }

        public override void SetModel(ReportFilter model)
        {
            // Suppresses all three change callbacks until the children are rebuilt, so loading a
            // model does not report a change to the outer observer.
            m_onFilterChanged = true;

            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, this);
            // The tournament view model is created once and reloaded on later calls, while the
            // hand data and rebuys view models are replaced on each load.
            if (TournamentInfoFilter == null)
                TournamentInfoFilter = new TournamentInfoFilterViewModel(model.TournamentInfoFilter, this);
            else
                TournamentInfoFilter.SetModel(model.TournamentInfoFilter);
            // The rebuys range is built without the option of an unbounded upper end.
            RebuysRange = new Common.RangeViewModel(model.RebuysRange, this)
            {
                IsRightInfinityPossible = false
            };

            m_onFilterChanged = false;
        }

        /// <summary>
        /// Copies each child's current state into the given instance and returns that same
        /// instance.
        /// </summary>
        public override ReportFilter GetModel(ReportFilter model)
        {
            model.ReportHandDataFilter = ReportHandDataFilter.GetModel();

            model.TournamentInfoFilter = TournamentInfoFilter.GetModel();

            model.RebuysRange = RebuysRange.GetModel();

            return model;
        }

        public bool IsTournamentInfoFilterVisible
        {
            get;
            set;
        }

        public bool IsReportHandDataFilterVisibble
        {
            get;
            set;
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get
            {
                return ReportHandDataFilterViewModel;
            }
            set
            {
                ReportHandDataFilterViewModel = value;
                RaisePropertyChanged("ReportHandDataFilter");
            }
        }

        public TournamentInfoFilterViewModel TournamentInfoFilter
        {
            get { return TournamentInfoFilterViewModel; }
            set
            {
                TournamentInfoFilterViewModel = value;
                RaisePropertyChanged("TournamentInfoFilter");
            }
        }

        public Common.RangeViewModel RebuysRange
        {
            get { return RebuysRangeViewModel; }
            set
            {
                RebuysRangeViewModel = value;
                RaisePropertyChanged("RebuysRange");
            }
        }

        public void OnReportHandDataFilterChanged(ReportHandDataFilter filter)
        {
            // Ignored while SetModel is rebuilding the children.
            if (m_onFilterChanged)
                return;

            if (ReportFilterChangedObserver != null)
                ReportFilterChangedObserver.OnReportFilterChanged(GetModel());
        }

        public void OnTournamentFilterChanged(TournamentInfoFilter filter)
        {
            if (m_onFilterChanged)
                return;

            if (ReportFilterChangedObserver != null)
                ReportFilterChangedObserver.OnReportFilterChanged(GetModel());
        }

        public void OnRangeChanged(Common.Range range)
        {
            if (m_onFilterChanged)
                return;

            if (ReportFilterChangedObserver != null)
                ReportFilterChangedObserver.OnReportFilterChanged(GetModel());
        }

        /// <summary>
        /// May be null, in which case changes are not reported anywhere.
        /// </summary>
        private readonly IReportFilterChangedObserver ReportFilterChangedObserver;
        /// <summary>
        /// True only between the start and end of SetModel.
        /// </summary>
        private bool m_onFilterChanged;

        private ReportHandDataFilterViewModel ReportHandDataFilterViewModel;
        private TournamentInfoFilterViewModel TournamentInfoFilterViewModel;

        private Common.RangeViewModel RebuysRangeViewModel;
    }
}
