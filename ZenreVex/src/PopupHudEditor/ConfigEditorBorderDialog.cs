/*
 * Keeps the editor's last applied border as a protobuf-net contract of a bool, an int id and a
 * BorderOptions, reached through one shared instance.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Properties;
using ProtoBuf;
using Size = System.Windows.Size;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    public class ConfigEditorBorderDialog : SingleFileObject<ConfigEditorBorderDialog>
    {
        private static ConfigEditorBorderDialog i;

        /// <summary>
        /// Built and passed through Load on the first read of I; every later read returns that same
        /// object.
        /// </summary>
        public static ConfigEditorBorderDialog I => i ?? (i = new ConfigEditorBorderDialog().Load());

        /// <summary>
        /// ProtoMember numbers identify each field in the serialized data, so changing them stops
        /// existing data from mapping back.
        /// </summary>
        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBorder;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBorderId;
        [ProtoMember(3)]
        public BorderOptions LastAppliedCustomBorder;
    }
}
