/*
 * Declares a protobuf-serializable config holding one profile id, served through a shared instance
 * that is created and passed through Load on first access.
 */
namespace ZenreVex.RangeResearch
{
    using global::Common;
    using ProtoBuf;
    using System.Runtime.CompilerServices;

    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        private static ConfigRangeResearch _instance;
        /// <summary>
        /// Tag 1 identifies this value in the protobuf encoding, so renumbering it breaks reading
        /// previously saved data.
        /// </summary>
        [ProtoMember(1)]
        public int ReportPopupProfileId;

        /// <summary>
        /// Lazily loaded on first access and cached.
        /// </summary>
        public static ConfigRangeResearch I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _instance ?? (_instance = new ConfigRangeResearch().Load()); }
        }
    }
}
