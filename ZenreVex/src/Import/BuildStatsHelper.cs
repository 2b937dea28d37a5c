using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Adds hands to the statistics of their players, held in one thread's PsdCache until it is flushed.
    /// </summary>
    public class BuildStatsHelper
    {
        public PsdCache PsdCache { get; }
        public IUnbuiltHandsProvider UnbuiltHandsProvider { get; }
        public int HandsBuiltCount;
        public int MaxImportedHandId;

        public BuildStatsHelper(PsdCache psdCache, IUnbuiltHandsProvider unbuiltHandsProvider)
        {
            PsdCache = psdCache;
            UnbuiltHandsProvider = unbuiltHandsProvider;
        }

        /// <param name="isAutoImport">marks the players' statistics as changed by auto import, to be flushed by PsdCache.FlushChangedByAutoImport</param>
        /// <param name="countHandsCount">also counts the hand in the built-hands key at once (a single hand outside a build)</param>
        public void HandleHand(Hand hand, bool isAutoImport, bool countHandsCount)
        {
            if (hand.IdInDatabase > MaxImportedHandId)
                MaxImportedHandId = hand.IdInDatabase;

            if (hand.IsTourney)
                Workflow.Get<TournamentInfoRepository>().AddHand(hand);

            var baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            var analyzer = new HandAnalyzer(hand, new ActionHitsRanges());
            var prepared = Workflow.Get<PreparedFiltersRepository>();
            var filters = Workflow.Get<Repository<Filter>>().ListObjects.Select(x => prepared.GetItem(x.Id)).ToList();
            // The user's own checks, kept in each opponent's statistics as the hero's stats against that player.
            var hero = hand.HeroPlayerByConfig;
            var herosDatas = hero == null ? null : filters.Select(x => analyzer.GetCheckFilterData(x, hero)).ToList();
            foreach (var player in hand.Players)
            {
                var psd = PsdCache.GetItem(player.Nickname.ToNicknameRoom(hand.Room));
                var changedFiltersIds = isAutoImport ? new System.Collections.Generic.List<int>() : null;
                lock (psd)
                {
                    psd.TotalHandsCount++;
                    psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
                    var summary = PlayerWinningsSummary.FromPlayerInHand(player, hand);
                    if (hand.IsTourney)
                    {
                        psd.WinnningsSummary.TournamentsWinData.Add(summary.TournamentsWinData);
                        psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
                        var info = player.TournamentInfo;
                        if (info.RebuysCount > 0)
                            psd.TournamentSummaries.IncrementRebuys(hand.TournamentInfo.TournamentId, info.RebuysCount);
                        if (info.LeftTournament)
                            psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, info.Prize, info.Place, info.Bounty);
                    }
                    else
                        psd.WinnningsSummary.CashWinData.Add(summary.CashWinData);

                    psd.Add(ReportHandData.FromHand(hand, player, hand.IdInDatabase, baseStatsRepository));
                    var isOpponent = herosDatas != null && player != hero;
                    if (isOpponent)
                        psd.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
                    for (var i = 0; i < filters.Count; i++)
                    {
                        var filterId = filters[i].BaseFilter.Id;
                        var data = analyzer.GetCheckFilterData(filters[i], player);
                        if (data.HitCaseOpp.Opp)
                        {
                            AddFilterData(psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id), filterId, data);
                            if (isAutoImport)
                            {
                                psd.UpdateCachedFilterStatData(filterId, hand.GameTypeOption.Id, data);
                                changedFiltersIds.Add(filterId);
                            }
                        }
                        if (isOpponent && herosDatas[i].HitCaseOpp.Opp)
                        {
                            AddFilterData(psd.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id), filterId, herosDatas[i]);
                            if (isAutoImport)
                                psd.UpdateCachedHerosFilterStatData(filterId, hand.GameTypeOption.Id, herosDatas[i]);
                        }
                    }
                    if (isAutoImport)
                        psd.IsChangedByAutoImport = true;
                }

                // What the HUD and the badges show follows the statistics auto import changes.
                if (isAutoImport)
                    Workflow.EventAggregator.GetEvent<DataView.PsdChanged>().Publish(new DataView.PsdChangedEventArgs { Player = psd.Player, GameType = hand.GameTypeOption.GameType, GameTypeOption = hand.GameTypeOption, ChangedFiltersIds = changedFiltersIds, Psd = psd });
            }

            if (countHandsCount)
                DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 1);
        }

        private static void AddFilterData(GameTypeStatData gameTypeData, int filterId, CheckFilterData data)
        {
            var statData = gameTypeData.GetStatData(filterId);
            if (statData != null)
                statData.Update(data, true);
            else
                gameTypeData.AddStatData(filterId, new StatData().Update(data, true));
        }
    }
}
