/*
 * Applies a ReportFilter to a stream of report hands one call at a time, keeping a running session
 * length between calls. The constructor works out which filter parts are at their defaults.
 * ProcessReportHandData first updates session time, then in tourney mode applies the rebuys and
 * tournament-info checks, then the hand-data filter, and last the session-length range. Session
 * length comes from the gaps between consecutive hands, so hands fed out of date order give wrong
 * lengths. Each stream needs its own helper.
 */
using ZenreVex.DataModel;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public class ReportFilterHelper
    {
        /// <summary>
        /// Each flag is set when its part of the filter is left at the default, so that part is skipped.
        /// </summary>
        public ReportFilterHelper(ReportFilter reportFilter, bool isTourney, PlayersStatisticsData playerStatistics)
        {
            _reportFilter = reportFilter;
            _isTourney = isTourney;
            _playerStatistics = playerStatistics;
            _hasGuess = reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Overlaps(Range.ZeroToInf);
            _hasRebuys = reportFilter.IsRebuysRangeDefault;
            _hasSessions = reportFilter.TournamentInfoFilter.HitsAllHands();
            _tournamentInfoRepository = global::Common.Workflow.Get<TournamentInfoRepository>();
        }

        public ReportFilter ReportFilter
        {
            get => _reportFilter;
            // Replacing the filter does not recompute the default flags taken in the constructor.
            set => _reportFilter = value;
        }

        public bool ProcessReportHandData(ReportHandData data)
        {
            if (!_hasGuess)
            {
                // Example: with a 30 minute inactive limit, hands at 10:00, 10:20 and 11:10 give
                // durations 0, 20 and then 0 again, because the 50 minute gap starts a new
                // session. The first hand always resets, since the end starts at
                // DateTime.MinValue.
                if (data.Date - _currentSessionEnd > SessionsHelper.MaxInactiveIntervalInSession)
                {
                    _currentSessionDuration = default(System.TimeSpan);
                }
                else
                {
                    _currentSessionDuration += data.Date - _currentSessionEnd;
                }
                // Session tracking runs before any rejection, so rejected hands still extend the
                // session.
                _currentSessionEnd = data.Date;
            }

            if (_isTourney)
            {
                if (!_hasRebuys)
                {
                    var range = ReportFilter.RebuysRange;
                    var summary = _playerStatistics.TournamentSummaries.GetSummary(data.TournamentId);
                    // A tournament with no summary counts as having zero rebuys.
                    int rebuysCount = summary?.RebuysCount ?? 0;
                    if (!range.Contains(rebuysCount, 0))
                    {
                        return false;
                    }
                }
                // In tourney mode a hand failing this check is rejected before ReportHandDataFilter
                // and the session-length check are reached.
                if (!_hasSessions)
                {
                    var tournamentInfo = _tournamentInfoRepository.Get(data.TournamentId);
                    // A tournament the repository does not know is rejected.
                    if (tournamentInfo == null || !ReportFilter.TournamentInfoFilter.Hits(tournamentInfo))
                    {
                        return false;
                    }
                }
            }

            if (!ReportFilter.ReportHandDataFilter.Hits(data))
            {
                return false;
            }

            if (_hasGuess)
            {
                return true;
            }

            // The first hand of a session has a duration of 0, so it passes only when the range
            // contains 0.
            return ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_currentSessionDuration.TotalMinutes, 0);
        }

        private readonly bool _isTourney;

        private readonly PlayersStatisticsData _playerStatistics;

        private ReportFilter _reportFilter;

        private bool _hasGuess;

        private bool _hasSessions;

        private bool _hasRebuys;

        private TournamentInfoRepository _tournamentInfoRepository;

        private System.TimeSpan _currentSessionDuration;

        private System.DateTime _currentSessionEnd;
    }
}
