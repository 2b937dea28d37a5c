/*
 * Caches GameTypeStatData per game-type key. On a miss, LoadItem looks up the game type in
 * ConfigGameTypes, merges in that type's stored data from Psd, then recursively merges each
 * subtype's data into the same object. Psd must be set before the first miss, because filling the
 * entry dereferences it.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public class GameTypeStatDataCache : KeyValueCache<int, GameTypeStatData>
    {
        private readonly bool _loadOnlyHeroGametypes;

        public PlayersStatisticsData Psd { get; set; }

        public GameTypeStatDataCache(bool loadOnlyHeroGametypes)
        {
            _loadOnlyHeroGametypes = loadOnlyHeroGametypes;
        }

        public override GameTypeStatData LoadItem(int key) => GetUncachedValue(key);

        private GameTypeStatData GetUncachedValue(int key)
        {
            return fillGameTypeStatData(null, ConfigGameTypes.I.GetGameType(key));
        }

        /// <summary>
        /// The recursion accumulates into one instance. The first call passes null and gets a fresh
        /// object, and each nested call for a subtype passes that object on, so the subtypes' stats
        /// are combined into the parent's total. A null game type returns the object as it is,
        /// which is empty on the first call.
        /// </summary>
        private GameTypeStatData fillGameTypeStatData(GameTypeStatData gameTypeStatData, GameTypeOption gameTypeOption)
        {
            gameTypeStatData = gameTypeStatData ?? new GameTypeStatData();
            if (gameTypeOption == null)
                return gameTypeStatData;

            // The game type's stored data comes from Psd: the hero's only, or everyone's.
            GameTypeStatData tempGameTypeStatData = _loadOnlyHeroGametypes ?
               Psd.GetHerosGameTypeData(gameTypeOption.Id)
               : Psd.GetGameTypeData(gameTypeOption.Id);

            // A game type with no stored data is skipped, but its subtypes are still visited.
            if (tempGameTypeStatData != null)
                gameTypeStatData.CombineWith(tempGameTypeStatData);

            foreach (var subtype in ConfigGameTypes.I.GetSubtypes(gameTypeOption))
                fillGameTypeStatData(gameTypeStatData, subtype);

            return gameTypeStatData;
        }
    }
}
