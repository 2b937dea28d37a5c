/*
 * Remembers which parts of stat popups are shown or expanded, plus the bounds for grouping hands.
 * It is loaded lazily into one shared instance.
 */
namespace ZenreVex.DataView
{
  using System;

  using global::Common;

  using ProtoBuf;

  [Serializable]
  [ProtoContract]
  public class ConfigPopupsOnStats : SingleFileObject<ConfigPopupsOnStats>
  {
    private static ConfigPopupsOnStats instance;

    public static ConfigPopupsOnStats I
    {
      get { return instance ?? (instance = new ConfigPopupsOnStats().Load()); }
    }

    /// <summary>
    /// IsRequired makes protobuf-net write the value even when it is false. Members 4 and 5 omit
    /// it, so their false values are not written.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool IsDescriptionVisible { get; set; }

    [ProtoMember(2, IsRequired = true)]
    public bool IsPostflopDiagramExpanded { get; set; }

    [ProtoMember(3, IsRequired = true)]
    public bool IsPostflopHandsExpanded { get; set; }

    [ProtoMember(4)]
    public bool IsPreflopActionProfitDetailsExpanded { get; set; }

    [ProtoMember(5)]
    public bool IsPostflopActionProfitDetailsExpanded { get; set; }

    /// <summary>
    /// These three fields have no ProtoMember attribute, so protobuf serialization does not include
    /// them.
    /// </summary>
    public int MinHandsCountToGroup;

    public int MaxHandsCountToGroup;

    public int HandsPerGroup;
  }
}
