/*
 * Per-room poker settings (preferred seat for each table size, hero name, time zone shift) are
 * kept as one protobuf-serialized config and reached through the lazily loaded singleton I. Load
 * reconciles the stored list with the Rooms enumeration, and Default builds a full list from
 * scratch. Lookups search RoomsOptions by room and fall back to default seats, null or no shift
 * when a room has no entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable, Config, ViewModel(typeof(ConfigRoomsViewModel)), ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>, IHasDefault<ConfigRooms>
    {
        private static ConfigRooms instance;
        [ProtoMember(1)]
        public List<RoomOptions> RoomsOptions;

        public static ConfigRooms I
        {
            // The first access loads from storage. If Load returns null, instance stays null and
            // the next access tries to load again.
            get { return instance ?? (instance = new ConfigRooms().Load()); }
        }

        public override ConfigRooms Load()
        {
            ConfigRooms result;
            List<Rooms> availableRooms;

            result = base.Load();
            if (result == null)
            {
                return null; // unable to load
            }
            availableRooms = EnumHelper.GetValues<Rooms>().ToList();

            // Each room except PokerStars that has no stored entry gets one with default seats, so
            // a saved config still covers rooms added later. Existing entries are kept unchanged.
            foreach (Rooms room in availableRooms.NotEqual(Rooms.PokerStars))
            {
                if (result.RoomsOptions.Any(x => x.Room == room)) continue;
                result.RoomsOptions.Add(new RoomOptions
                {
                    Room = room,
                    SeatOptions = ConfigRooms.DefaultPreferedSeats
                });
            }

            // Drops entries whose Room value is not among the enumeration's values, such as a room
            // read from the file that is no longer defined.
            result.RoomsOptions.Remove(x => !availableRooms.Contains(x.Room));
            return result;
        }

        public ConfigRooms Default()
        {
            return new ConfigRooms
            {
                RoomsOptions = EnumHelper.GetValues<Rooms>().NotEqual(Rooms.Unrecognized).Select(x =>
                {
                    if (x == Rooms.IPoker)
                    {
                        List<PreferedSeatOption> prefDefault = ConfigRooms.DefaultPreferedSeats;
                        // DefaultPreferedSeats builds a new list on every read, so setting seat 6
                        // here changes only the IPoker copy. IPoker prefers seat 6 at ten-handed
                        // tables, while other rooms keep seat 5.
                        prefDefault.First(y => y.TableSize == 10).PreferedSeat = 6; 
                        return new RoomOptions
                        {
                            Room = x,
                            SeatOptions = prefDefault
                        };
                    }
                    return new RoomOptions
                    {
                        Room = x,
                        SeatOptions = ConfigRooms.DefaultPreferedSeats
                    };
                }).ToList()
            };

        }

        public static List<PreferedSeatOption> DefaultPreferedSeats { get {
            return new List<PreferedSeatOption>()
            {

                new PreferedSeatOption(2, 1),
                new PreferedSeatOption(3, 2),
                new PreferedSeatOption(4, 2),
                new PreferedSeatOption(6, 4),
                new PreferedSeatOption(9, 5),
                new PreferedSeatOption(10, 5)
            };
        }}

        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            RoomOptions roomOptions = RoomsOptions.FirstOrDefault(x => x.Room == room);
            
            // A room with no entry is answered from the default seat table instead of failing.
            if (roomOptions == null)
            {
                return new RoomOptions()
                {
                    SeatOptions = DefaultPreferedSeats
                }.GetPreferedSeat(tableSize);
            }

            return roomOptions.GetPreferedSeat(tableSize);
        }

        public string GetHeroname(Rooms room)
        {
            RoomOptions roomOptions = RoomsOptions.FirstOrDefault(x => x.Room == room);

            if (roomOptions == null)
            {
                return null;
            }

            return roomOptions.HeroName;
        }

        public int? GetCustomTimeShiftHours(Rooms room)
        {
            return RoomsOptions.FirstOrDefault(x => x.Room == room)?.CustomTimeZoneShiftHrs;
        }

    }
}
