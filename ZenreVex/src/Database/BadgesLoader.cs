/*
 * Works out which badges a player has earned in one game type. It fetches the player's stats for
 * that game type from a shared cache and evaluates every badge's statistical expression against
 * them. It returns the ids of the badges whose expression yields true. Both the cache and the
 * badge repository are resolved once, in the static constructor, and all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    public class BadgesLoader : IItemLoader<PlayerGameTypeId, List<int>>
    {
        private static readonly PsdCache _psdCache;
        private static readonly Repository<Badge> _badgesRepository;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> LoadItem(PlayerGameTypeId player)
        {
            // A missing player entry or missing game type data both give null here, and the caller
            // then gets an empty list.
            GameTypeStatData stat = _psdCache.GetPsd(player.Player)?.GetGameTypeDataFull(player.GameTypeId);

            List<int> badges = new List<int>();

            if (stat == null)
                return badges;

            // Badges without an expression are skipped, and an expression that throws or returns
            // anything but true adds nothing.
            foreach (Badge badge in _badgesRepository.ListObjects.Where(x => x.StatisticalExpression?.Value != null))
            {
                try
                {
                    object result = ExpressionHelper.Evaluate(badge.StatisticalExpression, stat);
                    if (result is bool && ((bool) result))
                    {
                        badges.Add(badge.Id);
                    }
                }
                catch (Exception)
                {
                }
            }

            return badges;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BadgesLoader()
        {
            _psdCache = Workflow.Get<PsdCache>();
            _badgesRepository = Workflow.Get < Repository<Badge>>();
        }
    }
}
