/*
 * Persisted logging switches for the HUD, auto-import and database, all off on a new instance,
 * reached through a lazily loaded singleton and edited through ConfigLogginViewModel.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ViewModel(typeof(ConfigLogginViewModel))]
    [Config]
    [ProtoContract]
    [AutoView]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        static ConfigLogging instance;
        public static ConfigLogging I => instance ?? (instance = new ConfigLogging().Load());
        
        /// <summary>
        /// With IsRequired, protobuf-net writes the field even when it holds the default false.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool EnableHudLogging = false;
        [ProtoMember(2, IsRequired = true)]
        public bool EnableAutoImportLogging = false;
        [ProtoMember(3, IsRequired = true)]
        public bool EnableDatabaseLogging = false;
    }
}
