/*
 * Holds the saved flop, turn and river lists of board group ids as a lazily loaded singleton, and
 * merges the three lists into one id sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [ConfigAttribute()]
    [ViewModelAttribute(typeof(ConfigBoardGroupsViewModel))]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
        private static ConfigBoardGroups instance;

        [ProtoMember(1)]
        public List<int> FlopGroups = new List<int>();

        [ProtoMember(2)]
        public List<int> TurnGroups = new List<int>();

        [ProtoMember(3)]
        public List<int> RiverGroups = new List<int>();

        public static ConfigBoardGroups I
        {
            get
            {
                return instance ?? (instance = new ConfigBoardGroups().Load());
            }
        }

        public IEnumerable<int> GetAllBoardGroupsIds()
        {
            // Union drops duplicates, keeps the order in which ids are first seen, and runs
            // lazily: flop [3,5], turn [5,7] and an empty river yield 3,5,7.
            return FlopGroups.Union(TurnGroups).Union(RiverGroups);
        }
    }
}
