/*
 * Persisted reports settings: whether cash or tournament reports are selected, per-report-type
 * filters and date ranges kept in separate cash and tournament dictionaries, and the last selected
 * alias and player. The getters fall back to a fresh default when nothing is stored, and the
 * setters add or replace the entry for a report type. Access goes through the lazily loaded
 * singleton I.
 */
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;
using System.Collections.Generic;
using System;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
	public class ConfigReports : SingleFileObject<ConfigReports> 
	{
        static ConfigReports instance;
        /// <summary>
        /// Loaded lazily on first access and then kept.
        /// </summary>
        public static ConfigReports I => instance ?? (instance = new ConfigReports().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool IsCashReportsSelected = true;

        [ProtoMember(2)]
        public Dictionary<ReportTypes, ReportFilter> CashReportFilters = new Dictionary<ReportTypes, ReportFilter>();

        [ProtoMember(3)]
        public Dictionary<ReportTypes, ReportFilter> TournamentsReportFilters = new Dictionary<ReportTypes, ReportFilter>();

        /// <summary>
        /// Starts at -1 on a new instance until an alias id is assigned.
        /// </summary>
        [ProtoMember(4)]
        public int LastSelectedAliasId = -1;

        [ProtoMember(5)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(6)]
        public Dictionary<ReportTypes, ReportDateRange> CashReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

        [ProtoMember(7)]
        public Dictionary<ReportTypes, ReportDateRange> TournamentsReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

        public bool ToBuildReportOn(NicknameRoom nicknameRoom)
        {
            return false;
        }

        public ReportDateRange GetDateRange(ReportTypes reportType, bool isTournamentReport)
        {
            // The tournament flag selects which of the two dictionaries is looked up, so cash and
            // tournament reports keep independent ranges for the same report type.
            var dateRange = (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).GetValue(reportType);
            if (dateRange == null)
            {
                // The fallback, all time ending at the current moment, is not stored, so every
                // call without an entry builds a new object. Changes made to it last only if they
                // are passed to SetDateRange.
                dateRange = new ReportDateRange { AllTime = true, DateEnds = DateTime.Now };
            }
            return dateRange;
        }
        public void SetDateRange(ReportTypes reportType, ReportDateRange reportDateRange, bool isTournamentReport)
        {
            (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).AddOrSet(reportType, reportDateRange);
        }
        public ReportFilter GetReportFilter(ReportTypes reportType, bool isTourney)
        {
            var getFilter = (isTourney ? TournamentsReportFilters : CashReportFilters).GetValue(reportType);
            // A fresh default filter is returned unsaved whenever the lookup yields null; callers
            // have to pass edits to SetReportFilter.
            return getFilter ?? new ReportFilter();
        }
        public void SetReportFilter(ReportTypes reportType, bool isTourney, ReportFilter reportFilter)
        {
            // AddOrSet replaces any filter already stored for this report type in the chosen
            // dictionary; the return keeps the cash dictionary untouched.
            if (isTourney)
            {
                TournamentsReportFilters.AddOrSet(reportType, reportFilter);
                return;
            }

            CashReportFilters.AddOrSet(reportType, reportFilter);
        }
    }
}
