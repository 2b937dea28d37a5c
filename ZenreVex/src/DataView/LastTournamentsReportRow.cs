/*
 * Pairs one player's tournament summary with its tournament info for a recent-tournaments report.
 * The constructor works out the tournament type and the net result in the requested currency once,
 * and the row can then pick out the hand data that belongs to its tournament.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class LastTournamentsReportRow
    {
        private TournamentInfo tournamentInfo;
        private PlayerTournamentSummary summary;
        private TournamentType type;
        private double netWon;

        public LastTournamentsReportRow(PlayerTournamentSummary summary, TournamentInfo info, Currencies currency)
        {
            Summary = summary;
            TournamentInfo = info;
            Type = TournamentType.FromTournamentInfo(info);
            // When NetWon returns null the row shows 0; otherwise the amount is converted from the
            // tournament's own currency to the requested one.
            NetWon = summary.NetWon(info)?.ConvertCurrencies(info.Currency, currency) ?? 0;
        }

        public TournamentInfo TournamentInfo
        {
            get { return tournamentInfo; }
            set { tournamentInfo = value; }
        }

        public PlayerTournamentSummary Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        public TournamentType Type
        {
            get { return type; }
            set { type = value; }
        }

        public double NetWon
        {
            get { return netWon; }
            set { netWon = value; }
        }
        
        public IEnumerable<ReportHandData> GetReportHandDatas(IEnumerable<ReportHandData> playerReportData)
        {
            // Matches on tournament id only; the query is lazy, so TournamentInfo is read each
            // time the result is enumerated.
            return playerReportData.Where(a => a.TournamentId == TournamentInfo.Id);
        }
    }
}
