/*
 * Per-game-type statistics for one player, kept in two parallel sets, overall and "Heros", each
 * with a protobuf-serialized dictionary keyed by game type id and an unserialized
 * GameTypeStatDataCache that holds a back-reference to this object. Cached reads (the Get*Full
 * methods), cached updates and the major-game-type queries take the private _locker; filter stats
 * are looked up by a short filter id and updated under a lock on their own StatData. Hand counts
 * roll a game type up with its subtypes from ConfigGameTypes, and the major-game-type choice rests
 * on those counts. AddData merges another instance into this one, and report hand data goes into a
 * PlayerReportData created on first use.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using JetBrains.Annotations;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

#endregion

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayersStatisticsData
    {
        
        /// <summary>
        /// Protobuf tag numbers define the stored format, so changing or reusing any ProtoMember
        /// number here breaks reading data written earlier.
        /// </summary>
        [ProtoMember(1)]
        public NicknameRoom Player { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Overall per-game-type data, read by GetGameTypeData and summed by GetHandsCount; the
        /// Heros* members mirror this set.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, GameTypeStatData> GameTypeDatas;

        [ProtoMember(3)]
        public int TotalHandsCount;

        [ProtoMember(4)]
        public Dictionary<int, GameTypeStatData> HerosGameTypeDatas;

        [ProtoMember(6)]
        public PlayerReportData ReportData;

        [ProtoMember(7)]
        public PlayerWinningsSummary WinnningsSummary;

        [ProtoMember(9)]
        public PlayerTournamentSummaries TournamentSummaries;


        /// <summary>
        /// These caches are not serialized; the Get*Full and UpdateCached* methods read them.
        /// </summary>
        public GameTypeStatDataCache GameTypeStatDataCache;
        public GameTypeStatDataCache HerosGameTypeStatDataCache;

        /// <summary>
        /// This flag and the fields below have no ProtoMember, so a protobuf round trip resets them
        /// to their defaults.
        /// </summary>
        public bool IsPartial;

        public bool IsChangedByAutoImport;
        public bool IsAlias;

        public uint Oid;

        /// <summary>
        /// Guards the caches and the dictionaries in the methods that lock it; the C# lock is
        /// re-entrant, so a method holding it may call another that locks it again.
        /// </summary>
        private readonly object _locker = new object();

        public PlayersStatisticsData()
        {
            GameTypeDatas = new Dictionary<int, GameTypeStatData>();
            HerosGameTypeDatas = new Dictionary<int, GameTypeStatData>();
            WinnningsSummary = new PlayerWinningsSummary();
            TournamentSummaries = new PlayerTournamentSummaries();
            // Each cache gets a back-reference to this object; the bool argument separates the
            // overall cache (false) from the Heros cache (true).
            GameTypeStatDataCache = new GameTypeStatDataCache(false) { Psd = this };
            HerosGameTypeStatDataCache = new GameTypeStatDataCache(true) { Psd = this };
        }


        #region Methods

        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData  GetStatDataFull(int filterId, int gameTypeId)
        {
            lock (_locker) 
            {
                var gtdc = GameTypeStatDataCache.GetItem(gameTypeId);

                // Returns null when the cache has no entry for the game type or that entry has no
                // data for the filter.
                return gtdc?.GetStatData(filterId);
            }
        }

        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
        {
            GameTypeStatData gameTypeStatData;

            lock (_locker)
            {
                // Reads the overall cache, not GameTypeDatas, so the result may differ from
                // GetGameTypeData for the same id.
                gameTypeStatData = GameTypeStatDataCache.GetItem(gameTypeId);
            }

            return gameTypeStatData;
        }

        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData GetHerosStatDataFull(int filterId, int gameTypeId)
        {
            lock (_locker)
            {
                GameTypeStatData gtdc = HerosGameTypeStatDataCache.GetItem(gameTypeId);

                return gtdc?.GetStatData(filterId);
            }
        }

        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeId)
        {
            GameTypeStatData gtdc;

            lock (_locker)
            {
                gtdc = HerosGameTypeStatDataCache.GetItem(gameTypeId);
            }

            return gtdc;
        }


        //Отличается от GetGameTypeDateOrCreate тем, что может возвращать null
        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual GameTypeStatData GetGameTypeData(int gameTypeId)
        {
            GameTypeStatData gameTypeStatData = null;
            // Leaves null when the id is absent, because TryGetValue sets the out value to default
            // on a miss.
            GameTypeDatas.TryGetValue(gameTypeId, out gameTypeStatData);

            return gameTypeStatData;
        }

        [NotNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetGameTypeDateOrCreate(int gameTypeid)
        {
            return GameTypeDatas.GetOrCreate(gameTypeid);
        }

        [NotNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterStatData GetFilterStatDataOrCreate(int filterId, int gameTypeId)
        {
            FilterStatData fsd;

            lock (_locker)
            {
                // Filter data is keyed by the ushort short id, not by the full filterId, so two
                // filter ids that map to the same short id share one StatData.
                ushort shortId = filterId.GetFilterShortId();

                // The GetOrCreate chain yields the game-type entry and then its filter entry,
                // which ToFsd wraps together with the short id.
                StatData statData = GameTypeDatas.GetOrCreate(gameTypeId).FiltersData.GetOrCreate(shortId);
                fsd = statData.ToFsd(shortId);
            }

            return fsd;
        }

        //Принимает ID гейм тайпа, а не филтера
        //Отличается от GetHerosGameTypeDateOrCreate тем, что может возвращать null
        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual GameTypeStatData GetHerosGameTypeData(int gameTypeId)
        {
            GameTypeStatData gameTypeStatData = null;
            HerosGameTypeDatas.TryGetValue(gameTypeId, out gameTypeStatData);

            return gameTypeStatData;
        }

        //Принимает ID гейм тайпа, а не филтера
        [NotNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetHerosGameTypeDateOrCreate(int gameTypeid)
        {
            return HerosGameTypeDatas.GetOrCreate(gameTypeid);
        }

        [NotNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterStatData GetHerosFilterStatDataOrCreate(int filterId, int gameTypeId)
        {
            FilterStatData fsd;

            lock (_locker)
            {
                ushort shortId = filterId.GetFilterShortId();

                StatData statData = HerosGameTypeDatas.GetOrCreate(gameTypeId).FiltersData.GetOrCreate(shortId);
                fsd = statData.ToFsd(shortId);
            }

            return fsd;
        }

        /// <summary>
        /// Объединит данные checkData в fsd
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFilterStat(FilterStatData fsd, CheckFilterData checkData)
        {
            // Locks the StatData itself rather than _locker, so updates to different filters'
            // stats do not block each other.
            lock (fsd.StatData)
            {
                fsd.StatData.Update(checkData, true);
            }
        }


        //Конкурентный доступ сюда защищен блокировкой
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCachedFilterStatData(int filterId, int gameTypeId, CheckFilterData checkData)
        {
            Action codeAction = delegate
            {
                GameTypeOption gameTypeOption = ConfigGameTypes.I.GetGameType(gameTypeId);

                // Updates every cached game type of which the incoming game type is a subtype, so
                // one hand feeds both its own type's entry and the entries of broader parent types
                // in the cache.
                foreach (var gameType in GameTypeStatDataCache.CachedItems.Where(x => gameTypeOption.GameType.IsSubtypeOf(ConfigGameTypes.I.GetGameType(x.Key).GameType)).Select(x => x.Value))
                {
                    StatData statData = gameType.GetStatData(filterId);

                    if (statData != null)
                    {
                        // The true argument is passed on to StatData.Update unchanged; its meaning
                        // comes from that method.
                        statData.Update(checkData, true);
                    }
                    else
                    {
                        // A cached type with no data yet for this filter gets a fresh StatData
                        // holding just this update.
                        gameType.AddStatData(filterId, new StatData().Update(checkData, true));
                    }
                }
            };

            // The whole enumeration and update run under _locker, so cache readers never see a
            // half-applied update.
            lock (_locker)
            {
                codeAction();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCachedHerosFilterStatData(int filterId, int gameTypeId, CheckFilterData checkData)
        {
            Action codeAction = delegate
            {
                GameTypeOption gameTypeOption = ConfigGameTypes.I.GetGameType(gameTypeId);

                foreach (var gameType in HerosGameTypeStatDataCache.CachedItems
                                                                   .Where(x => gameTypeOption.GameType.IsSubtypeOf(ConfigGameTypes.I.GetGameType(x.Key).GameType))
                                                                   .Select(x => x.Value))
                {
                    StatData statData = gameType.GetStatData(filterId);

                    if (statData != null)
                    {
                        statData.Update(checkData, true);
                    }
                    else
                    {
                        gameType.AddStatData(filterId, new StatData().Update(checkData, true));
                    }
                }
            };

            lock (_locker)
            {
                codeAction();
            }
        }

        //Для автоопределения игрового типа в отчете, когда не указан Gametype фильтре
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption GetMajorGameType(bool isTourney)
        {
            // Cash and tourney types are counted separately, chosen by isTourney.
            lock (_locker)
            {
                if (GameTypeDatas.Count == 0)
                    return null;

                int handsCount = 0;
                GameTypeOption gameTypeOption = null;

                // Walks the configured game types and keeps the first one with the strictly
                // highest count; with A=10 and B=10 hands, A is returned, and if every count is 0
                // the result is null even though GameTypeDatas is not empty.
                foreach (GameTypeOption gto in ConfigGameTypes.I.GameTypes.Where(x => x.GameType.IsTourney == isTourney))
                {
                    int ghc = GetHandsCount(gto.Id);
                    if (ghc > handsCount)
                    {
                        handsCount = ghc;
                        gameTypeOption = gto;
                    }
                }

                return gameTypeOption;
            }
        }

        //Для автоопределения игрового типа в отчете, когда не указан Gametype фильтре
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMajorGameTypeId()
        {
            lock (_locker)
            {
                // Returns 0 for an empty dictionary; otherwise the key with the largest rolled-up
                // count, so a parent type whose subtypes hold many hands can win over the subtypes
                // themselves.
                return GameTypeDatas.Count == 0 ? 0 : GameTypeDatas.WithMaxValue(x => GetHandsCount(x.Key)).Key;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetMajorData()
        {
            lock (_locker)
            {
                // Only ids ConfigGameTypes accepts as valid are ranked, and the winner is read
                // through the cache; the nested lock in GetGameTypeDataFull succeeds because this
                // thread already holds _locker.
                return GameTypeDatas.Count == 0 ? null : GetGameTypeDataFull(GameTypeDatas.Where(x => ConfigGameTypes.I.IsGameTypeIdValid(x.Key)).WithMaxValue(x => GetHandsCount(x.Key)).Key);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementCashWinData(PlayerStatisticsWinData delta)
        {
            lock (_locker)
            {
                WinnningsSummary.CashWinData.Add(delta);
            }
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHandsCount(int gameTypeId)
        {
            // An id unknown to ConfigGameTypes yields 0 hands.
            GameTypeOption gto = ConfigGameTypes.I.GetGameType(gameTypeId);

            if (gto != null)
            {
                IEnumerable<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(gto);
                // Sums HandsCount over the type and its subtypes from GameTypeDatas, with absent
                // entries counting 0; type 5 with 100 hands, subtype 6 with 20 and subtype 7
                // absent gives 120.
                return gto.ToIEnumerableWithSingleItem().Union(subtypes).Sum(x => GetGameTypeData(x.Id)?.HandsCount ?? 0);
            }

            return 0;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHerosHandsCount(int gameTypeId)
        {
            GameTypeOption gto = ConfigGameTypes.I.GetGameType(gameTypeId);

            if (gto != null)
            {
                IEnumerable<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(gto);
                // Same rollup as GetHandsCount, but over HerosGameTypeDatas.
                return gto.ToIEnumerableWithSingleItem().Union(subtypes).Sum(x => GetHerosGameTypeData(x.Id)?.HandsCount ?? 0);
            }

            return 0;
        }


        #region AddReportHandData

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayersStatisticsData Add(ReportHandData reportHandData)
        {
            // ReportData is created on first use, since it may be null.
            if (ReportData == null)
                ReportData = new PlayerReportData();

            ReportData.Add(reportHandData);

            return this;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayersStatisticsData AddData(PlayersStatisticsData psd)
        {
            // Game-type data, totals, winnings and tournament summaries are merged; ReportData,
            // the caches and the flags are left as they are.
            if (psd == null)
                throw new ArgumentNullException(nameof(psd));

            foreach (var kp in psd.GameTypeDatas)
            {
                GameTypeStatData gameTypeStatData;
                if (GameTypeDatas.TryGetValue(kp.Key, out gameTypeStatData))
                    gameTypeStatData.AddData(kp.Value);
                else
                    GameTypeDatas.Add(kp.Key, kp.Value);
            }

            foreach (var kp in psd.HerosGameTypeDatas)
            {
                GameTypeStatData gameTypeStatData;
                if (HerosGameTypeDatas.TryGetValue(kp.Key, out gameTypeStatData))
                    gameTypeStatData.AddData(kp.Value);
                else
                    HerosGameTypeDatas.Add(kp.Key, kp.Value);
            }

            TotalHandsCount += psd.TotalHandsCount;

            WinnningsSummary.CashWinData.Add(psd.WinnningsSummary.CashWinData);
            WinnningsSummary.TournamentsWinData.Add(psd.WinnningsSummary.TournamentsWinData);

            // With no summaries of its own, this object takes psd's TournamentSummaries reference
            // instead of copying into its own.
            if (TournamentSummaries.Summaries.Any())
            {
                TournamentSummaries.Add(psd.TournamentSummaries);
            } else
            {
                TournamentSummaries = psd.TournamentSummaries;
            }

            


            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayersStatisticsData AddReportData(List<ReportHandData> cashData, List<ReportHandData> tourneyDatas)
        {
            // Returns early only when both lists are non-null and empty; with cashData null and
            // tourneyDatas empty the test is false, so an empty ReportData is still created.
            if (cashData?.Count == 0 && tourneyDatas?.Count == 0)
                return this;

            PlayerReportData myReportData = ReportData ?? (ReportData = new PlayerReportData());

            if (cashData != null && cashData.Count > 0)
                myReportData.AddCashData(cashData);

            if (tourneyDatas != null && tourneyDatas.Count > 0)
                myReportData.AddTourneyData(tourneyDatas);

            return this;
        }

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasTourneyDatas()
        {
            lock (_locker)
            {
                // False when ReportData or its tourney list is null, or the list is empty.
                return ReportData?.TourneysDatas?.Any() ?? false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasCashDatas()
        {
            lock (_locker)
            {
                // Same test as HasTourneyDatas, applied to the cash list.
                return ReportData?.CashDatas?.Any() ?? false;
            }
        }
    }
}
