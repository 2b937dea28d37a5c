using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>Key material of locked pack files (as written by LockConfig) and the packs the user's entities come from.</summary>
    public static class PacksProvider
    {
        // placeholder key material
        public static readonly byte[] Key = new byte[16];
        public static readonly byte[] IV = new byte[16];
        public static readonly byte[] KeyObsolete = new byte[16];
        public static readonly byte[] IVObsolete = new byte[16];

        public static List<string> UsedPacksIds;

        /// <summary>Collects the pack ids of the loaded filters, stats and profiles; the licence header sends them.</summary>
        public static void CheckUserPacksIds()
        {
            UsedPacksIds = PackIds<Filter>().Concat(PackIds<ExpressionStat>()).Concat(PackIds<HudProfile>())
                .Concat(PackIds<PopupProfile>()).Distinct().ToList();
        }

        private static IEnumerable<string> PackIds<T>() where T : MultiEntity =>
            Workflow.Get<Repository<T>>()?.ListObjects.Select(x => x.PackId).Where(x => x != null) ?? Enumerable.Empty<string>();
    }
}
