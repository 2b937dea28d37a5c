/*
 * Builds a win graph and its summary from a fixed list of hand data, shaped by the current graph
 * options. When an option changes and at least one graph is still shown, the options are saved to
 * the shared config. A reload is then requested from any ReloadRequested subscriber, or done here
 * in the background when there is none. Load is the single rebuild path: it turns IsLoading on,
 * creates the graph model and summary, publishes both, then turns IsLoading off.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public class WinGraphReportViewModel : ObservableObject, IRequireLoad
    {
        #region Events

        /// <summary>
        /// When a subscriber exists, the options handler raises this instead of reloading this
        /// instance itself.
        /// </summary>
        public event Action ReloadRequested;

        #endregion

        #region Fields

        /// <summary>
        /// Fixed at construction; every Load rebuilds the graph from this same list.
        /// </summary>
        private readonly List<ReportHandData> graphPointDatas;

        private object summaryDetails;
        private bool isLoading;
        private bool isSummaryVisible;
        private WinGraphOptionsViewModel winGraphOptions;
        private WinGraphViewModel graph;

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WinGraphReportViewModel(List<ReportHandData> graphPointDatas)
        {
            // Starts true so a view shows the loading state until the first Load finishes.
            this.isLoading = true;
            this.isSummaryVisible = true;

            // A null list is rejected before the options view model is created or subscribed to.
            if (graphPointDatas == null)
                throw new ArgumentNullException("graphPointDatas");

            this.graphPointDatas = graphPointDatas;

            WinGraphOptions = new WinGraphOptionsViewModel(
                ConfigWinGraphOptions.I.Options,
                true, null);
            // Subscribed only after the options view model is built, so notifications raised while
            // constructing it don't reach this handler. When every graph is switched off, nothing
            // is saved or reloaded, but the view model keeps that state.
            WinGraphOptions.PropertyChanged += async (s, e) =>
            {
                var winGraphOptions = WinGraphOptions.GetModel();
                if (winGraphOptions.IsAnyGraphShown())
                {
                    ConfigWinGraphOptions.I.Options = winGraphOptions;
                    ConfigWinGraphOptions.I.Save();
                    if (ReloadRequested != null)
                        ReloadRequested();
                    else
                        await this.LoadAsync();
                }
            };
        }

        #endregion

        #region Properties

        public object SummaryDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return summaryDetails; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { summaryDetails = value; RaisePropertyChanged("SummaryDetails"); }
        }

        public bool IsLoading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isLoading; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        public bool IsSummaryVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isSummaryVisible; }
            // Unlike the other setters here, this one raises no change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isSummaryVisible = value; }
        }

        public WinGraphOptionsViewModel WinGraphOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return winGraphOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { winGraphOptions = value; }
        }

        public WinGraphViewModel Graph
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return graph; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { graph = value; RaisePropertyChanged("Graph"); }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WinGraphViewModel CreateGraphModel(WinGraphOptions options, List<ZenreVex.DataModel.ReportHandData> graphPointDatas, out WinGraphSummary winGraphSummary)
        {
            // Caps how many graph points the helper produces from the hand data.
            int MAX_GRAPH_POINT_NUMBER = 1000;

            WinGraphViewData viewData = WinGraphHelper.GetWinGraphViewData(graphPointDatas, options, out winGraphSummary, MAX_GRAPH_POINT_NUMBER);
            // The horizontal axis spans 0 to the hand count. BigBlind and Chip keep the helper's
            // amount range as is, while any other unit, such as USD, EUR or GBP, passes it through
            // Divide(100).
            var graphModel = new WinGraphViewModel(viewData.WinGraphPoints,
                viewData.VerticalGridLines, viewData.HorizontalGridLines, Properties.Poker.Hand,
                options.AmountUnits.ToAbbreviation(),
                new Common.Range(0, viewData.HandsCount),
                options.AmountUnits == AmountUnits.BigBlind || options.AmountUnits == AmountUnits.Chip ?
                    viewData.AmountRange : viewData.AmountRange.Divide(100), options);

            return graphModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task LoadAsync()
        {
            // Runs Load on a task-pool thread, so the notifications Load raises come from that
            // thread, not the caller's.
            await Task.Factory.StartNew(this.Load);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            // If CreateGraphModel throws, IsLoading stays true and Graph and SummaryDetails keep
            // their previous values.
            IsLoading = true;
            WinGraphSummary winGraphSummary;
            Graph = CreateGraphModel(WinGraphOptions.GetModel(), graphPointDatas, out winGraphSummary);
            SummaryDetails = winGraphSummary;
            IsLoading = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reload()
        {
            // Unlike LoadAsync, this rebuilds synchronously on the calling thread.
            this.Load();
        }

        #endregion
    }
}
