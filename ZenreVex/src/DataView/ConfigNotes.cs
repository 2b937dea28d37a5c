/*
 * Keeps the display settings for notes, such as font sizes and brush strings. They are stored with
 * protobuf member numbers and loaded lazily into one shared instance.
 */
namespace ZenreVex.DataView
{
  using System;
  using global::Common;
  using Config;
  using ProtoBuf;

  [Serializable]
  [ViewModel(typeof(ConfigNotesViewModel))]
  [ConfigAttribute]
  [ProtoContract]
  public class ConfigNotes : SingleFileObject<ConfigNotes>
  {
    private static ConfigNotes instance;

    public static ConfigNotes I
    {
      get
      {
        return instance ?? (instance = new ConfigNotes().Load());
      }
    }

    /// <summary>
    /// Protobuf identifies each field by its number in saved data. Renumbering a field would
    /// misread settings that were stored earlier.
    /// </summary>
    [ProtoMember(1)]
    public double NotesFontSize;

    [ProtoMember(2)]
    public string NotesForeground;

    [ProtoMember(3)]
    public double DateFontSize;

    [ProtoMember(4)]
    public string DateForeground;

    [ProtoMember(5)]
    public string Background;

    [ProtoMember(6)]
    public string SeparatorBrush;

    [ProtoMember(7)]
    public string StatNoteMarkerBrush;
  }
}
