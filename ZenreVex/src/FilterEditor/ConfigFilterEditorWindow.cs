/*
 * Persisted filter editor window layout, with protobuf-numbered fields read and written through
 * one shared instance.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.FilterEditor;

[ProtoContract]
[Serializable]
public class ConfigFilterEditorWindow : SingleFileObject<ConfigFilterEditorWindow>
{
    [ProtoMember(1)]
    public bool IsFitersTreeCollapsed;

    [ProtoMember(2)]
    public double FiltersTreeWidth;

    [ProtoMember(3)]
    public double ActionDetailsPanelWidth;

    private static ConfigFilterEditorWindow _instance = null;
    /// <summary>
    /// The first access builds the instance through Load, and later calls reuse that same object.
    /// </summary>
    public static ConfigFilterEditorWindow I => _instance ?? (_instance = new ConfigFilterEditorWindow().Load());
}
