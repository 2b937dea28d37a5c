/*
 * Groups tournaments under one display title with their winnings, places and currency, and finds
 * their hands in a PlayerReportData by matching tournament ids.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView {
  public class TournamentWinningsRow {

    public object Title { get; set; }

    public List<int> TounamentsIds { get; set; }

    public TournamentsWinData WinningsData { get; set; }

    public TournamentsPlacesData PlacesData { get; set; }

    public Currencies Currency { get; set; }


    public IEnumerable<int> GetHandsIds(PlayerReportData playerReportData) {
      // Hand ids equal to 0 are dropped through NotEqual(0).
      return GetReportHandDatas(playerReportData).Select(x => x.HandId).NotEqual(0);
    }

    /// <summary>
    /// The results are produced lazily and follow the order of TounamentsIds. A null report yields
    /// nothing, and an id listed twice yields its hands twice.
    /// </summary>
    public IEnumerable<ReportHandData> GetReportHandDatas(PlayerReportData playerReportData) {
      if (playerReportData == null)
        yield break;

      foreach (int tounamentsId in TounamentsIds) {
        foreach (ReportHandData reportHandData in playerReportData.TourneysDatas.Where(x => x.TournamentId == tounamentsId)) {
          yield return reportHandData;
        }
      }
    }

  }
}
