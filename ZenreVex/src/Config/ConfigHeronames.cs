/*
 * Stores the hero's nickname for each poker room and persists the map through protobuf as a
 * single-file object, reached through the lazily loaded singleton I. Every read, write and
 * snapshot locks the dictionary itself. Once SubscribeToAutoImport has been called, each
 * auto-imported hand that carries a new or changed hero name for its room updates the map and
 * saves it right away.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Import;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace ZenreVex.Config
{
    using ZenreVex.Poker;

    [Serializable]
    [ProtoContract]
	public class ConfigHeronames :  SingleFileObject<ConfigHeronames>
	{
        static ConfigHeronames instance;
        /// <summary>
        /// Loads from file on first access and then keeps returning the same cached instance.
        /// </summary>
        public static ConfigHeronames I => instance ?? (instance = new ConfigHeronames().Load());

        [ProtoMember(1)]
		public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

		public string GetHeroname(Rooms room)
		{
			string heroname;
			// The dictionary is its own lock object, shared with SetHeroname, GetAllHeros and the
			// auto-import handler.
			lock (Heronames)
			{
				heroname = Heronames.GetValue(room);
			}

			return heroname;
		}

		public void SetHeroname(Rooms room, string heroname)
		{
			lock (Heronames)
			{
				Heronames.AddOrSet(room, heroname);
			}
		}

        /// <summary>
        /// Enumerates a copy of the dictionary taken under the lock, so a concurrent import that
        /// adds a room does not affect the enumeration.
        /// </summary>
        public IEnumerable<NicknameRoom> GetAllHeros()
        {
            List<KeyValuePair<Rooms, string>> heroNames;
            lock (Heronames)
            {
                heroNames = new List<KeyValuePair<Rooms, string>>(Heronames);
            }

            foreach (var heroName in heroNames)
            {
                yield return heroName.Value.ToNicknameRoom(heroName.Key);
            }
        }

        public void SubscribeToAutoImport()
        {
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(Hand =>
            {
                lock (Heronames)
                {
                    // Writing only when the name is non-null and new or different means repeated
                    // hands from the same hero trigger no save.
                    if (Hand.Heroname != null && (!Heronames.ContainsKey(Hand.Room) || Heronames[Hand.Room] != Hand.Heroname))
                    {
                        // SetHeroname takes the same lock again, which works because C# locks are
                        // re-entrant for the thread that already holds them; Save also runs under
                        // the lock.
                        SetHeroname(Hand.Room, Hand.Heroname);
                        Save();
                    }
                }
            });
        }
    }
}
