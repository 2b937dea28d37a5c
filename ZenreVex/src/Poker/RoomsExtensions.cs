using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
  /// <summary>
  /// Reads what the attributes on each Rooms value say about the room.
  /// </summary>
  public static class RoomsExtensions
  {
    private static readonly EnumAttributesCache<Rooms, NameAttribute> names = new EnumAttributesCache<Rooms, NameAttribute>();
    private static readonly EnumAttributesCache<Rooms, AbbreviationAttribute> abbreviations = new EnumAttributesCache<Rooms, AbbreviationAttribute>();
    private static readonly EnumAttributesCache<Rooms, ClassNameAttribute> classNames = new EnumAttributesCache<Rooms, ClassNameAttribute>();
    private static readonly EnumAttributesCache<Rooms, HhConvertersAttribute> converters = new EnumAttributesCache<Rooms, HhConvertersAttribute>();
    private static readonly EnumAttributesCache<Rooms, SideSoftwareAttribute> sideSoftwares = new EnumAttributesCache<Rooms, SideSoftwareAttribute>();
    private static readonly EnumAttributesCache<Rooms, SupportedAttribute> supported = new EnumAttributesCache<Rooms, SupportedAttribute>();
    private static readonly EnumAttributesCache<Rooms, OwnInjectionAttribute> ownInjection = new EnumAttributesCache<Rooms, OwnInjectionAttribute>();
    private static readonly EnumAttributesCache<Rooms, RoomsPriorityAttribute> priorities = new EnumAttributesCache<Rooms, RoomsPriorityAttribute>();

    public static string FullName(this Rooms room) => names.GetValue(room)?.Value ?? room.ToString();

    public static string ToAbbreviation(this Rooms room) => abbreviations.GetValue(room)?.Value ?? room.ToString();

    /// <summary>
    /// Window class of the room's tables; null when any class may match.
    /// </summary>
    public static string GetClassName(this Rooms room) => classNames.GetValue(room)?.Value;

    public static List<HhConverters> HhConverters(this Rooms room) => converters.GetValue(room)?.Converters.ToList() ?? new List<HhConverters>();

    public static List<SideSoftware> IntegratedSideSoftwares(this Rooms room) => sideSoftwares.GetValue(room)?.SideSoftwares.ToList() ?? new List<SideSoftware>();

    /// <summary>
    /// A parser reads the room's own hand histories; other rooms need a converter.
    /// </summary>
    public static bool IsSupported(this Rooms room) => supported.GetValue(room) != null;

    public static bool IsOwnInjectionSupported(this Rooms room) => ownInjection.GetValue(room) != null;

    public static RoomsPriority Priority(this Rooms room) => priorities.GetValue(room)?.Value ?? RoomsPriority.Low;
  }

  public static class RoomsHelper
  {
    /// <summary>
    /// The real rooms, without the AllRooms and Unrecognized placeholders.
    /// </summary>
    public static readonly Rooms[] AllRooms = EnumHelper.GetValues<Rooms>().Where(x => x != Rooms.AllRooms && x != Rooms.Unrecognized).ToArray();

    public static int RoomsCount => AllRooms.Length;

    public static bool IsRoomAbbreviation(string abbreviation) => AllRooms.Any(x => x.ToAbbreviation() == abbreviation);

    public static Rooms RoomFromAbbreviation(string abbreviation) => AllRooms.First(x => x.ToAbbreviation() == abbreviation);
  }

  public class RoomsPriorityComparer : IComparer<Rooms>
  {
    public int Compare(Rooms x, Rooms y) => x.Priority().CompareTo(y.Priority());
  }
}
