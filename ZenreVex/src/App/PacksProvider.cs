using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>Key material of locked pack files (as written by LockConfig) and the packs the user's entities come from.</summary>
    public static class PacksProvider
    {
        public static byte[] Key => ConfigPacks.I.Key;
        public static byte[] IV => ConfigPacks.I.IV;
        public static byte[] KeyObsolete => ConfigPacks.I.KeyObsolete;
        public static byte[] IVObsolete => ConfigPacks.I.IVObsolete;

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

    /// <summary>The pack key material, configured per installation; it ships unset, so without it no locked file is read or written (AES refuses a null key).</summary>
    [ProtoContract]
    public class ConfigPacks : SingleFileObject<ConfigPacks>
    {
        [ProtoMember(1)] public byte[] Key;
        [ProtoMember(2)] public byte[] IV;
        [ProtoMember(3)] public byte[] KeyObsolete;
        [ProtoMember(4)] public byte[] IVObsolete;
    }
}
