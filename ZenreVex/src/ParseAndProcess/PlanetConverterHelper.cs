/*
 * Maps a table name to a room from the text before its first underscore, e.g. "AB_Table" checks
 * "AB". It returns null for null input, a name with no underscore, or an unknown abbreviation.
 */
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlanetConverterHelper
    {
        public static Rooms? ReadRoomConvertedFrom(string tableName)
        {
            if (tableName == null)
                return null;

            var underlineIndex = tableName.IndexOf('_');
            if (underlineIndex == -1)
                return null;

            var roomAbbr = tableName.Substring(0, underlineIndex);
            if (RoomsHelper.IsRoomAbbreviation(roomAbbr))
                return RoomsHelper.RoomFromAbbreviation(roomAbbr);

            return null;
        }
    }
}
