/*
 * Keeps the editor's last applied background as a protobuf-net contract of a bool, an int id and a
 * CellBackground, reached through one shared instance.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : SingleFileObject<ConfigEditorBackgroundDialog>
    {
        private static ConfigEditorBackgroundDialog i;

        /// <summary>
        /// Built and passed through Load on the first read of I; every later read returns that same
        /// object.
        /// </summary>
        public static ConfigEditorBackgroundDialog I => i ?? (i = new ConfigEditorBackgroundDialog().Load());

        /// <summary>
        /// ProtoMember numbers identify each field in the serialized data, so changing them stops
        /// existing data from mapping back.
        /// </summary>
        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBackground;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBackgroundId;
        [ProtoMember(3)]
        public CellBackground LastAppliedCustomBackground;

    }
}
