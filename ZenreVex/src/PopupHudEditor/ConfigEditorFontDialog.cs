/*
 * Keeps the editor's last applied font as a protobuf-net contract of a bool, an int id and a
 * FontOptions, reached through one shared instance.
 */
using System.Drawing.Text;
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
    public class ConfigEditorFontDialog : SingleFileObject<ConfigEditorFontDialog>
    {
        private static ConfigEditorFontDialog i;

        /// <summary>
        /// Built and passed through Load on the first read of I; every later read returns that same
        /// object.
        /// </summary>
        public static ConfigEditorFontDialog I => i ?? (i = new ConfigEditorFontDialog().Load());

        /// <summary>
        /// ProtoMember numbers identify each serialized field, so they must stay fixed.
        /// </summary>
        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedFont;
        [ProtoMember(2)]
        public int LastAppliedTemplatedFontId;
        [ProtoMember(3)]
        public FontOptions LastAppliedFont;
    }
}
