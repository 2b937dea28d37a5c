namespace ZenreVex.DataView
{
    public interface IReportFilterChangedObserver
    {
        void OnReportFilterChanged(ReportFilter reportFilter);
    }

    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }

    public interface ITournamentFilterChangedObserver
    {
        void OnTournamentFilterChanged(TournamentInfoFilter filter);
    }
}
