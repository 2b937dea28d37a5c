/*
 * Holds window placement strings keyed by window title in a lazily loaded singleton config,
 * persisted through SingleFileObject, and defines plain RECT and POINT value types.
 */
using System;
using Common;

namespace ZenreVex.Common
{
  [Serializable]
  [ProtoBuf.ProtoContract]
  public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
  {
    private static ConfigWindowsPositions _config;
    public static ConfigWindowsPositions I
    {
      // Loads from storage on first access and reuses that instance afterwards; the check is not
      // locked.
      get { return _config ?? (_config = new ConfigWindowsPositions().Load()); }
    }

    /// <summary>
    /// Protobuf field number 1 identifies this member in stored data, so changing it stops existing
    /// files from mapping back here.
    /// </summary>
    [ProtoBuf.ProtoMember(1)]
    public SerializableDictionary<string, string> Placements = new SerializableDictionary<string, string>();

    public string GetPlacement(string wndTitle)
    {
      return Placements.GetValue(wndTitle);
    }

    public void SetPlacement(string wndTitle, string placement)
    {
      // Overwrites any placement already stored under the same title.
      Placements.AddOrSet(wndTitle, placement);
    }
  }

  [Serializable]
  public struct RECT
  {
    public int Left, Top, Right, Bottom;

    public RECT(int left, int top, int right, int bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }
  }

  [Serializable]
  public struct POINT
  {
    public int X;
    public int Y;

    public POINT(int x, int y)
    {
      X = x;
      Y = y;
    }
  }
}
