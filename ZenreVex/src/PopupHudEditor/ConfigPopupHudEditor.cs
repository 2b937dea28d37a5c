using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor i;

        public static ConfigPopupHudEditor I => i ?? (i = new ConfigPopupHudEditor().Load());

        [ProtoMember(1)]
        public bool IsPropertiesPanelCollapsed;
        [ProtoMember(2)]
        public bool IsFiltersPanelCollapsed;
        [ProtoMember(3)]
        public double PropertiesPanelWidth = double.NaN;
        [ProtoMember(4)]
        public double FiltersTreeWidth = double.NaN;
        [ProtoMember(5)]
        public int LastSelectedHudProfileId;
        [ProtoMember(6)]
        public int LastSelectedPopupProfileId;
        [ProtoMember(7)]
        public string PreviewedHandHistory;
        [ProtoMember(8)]
        public List<string> LastSelectedBackgrounds = new List<string>();
        [ProtoMember(9)]
        public List<TableSize> LastAddedTableSizes = new List<TableSize>();
        [ProtoMember(10)]
        public PostflopDiagramDragInfo LastPostflopDiagramInfo;
    }
}
