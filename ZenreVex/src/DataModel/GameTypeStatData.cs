/*
 * Keeps per-filter stat counters for a game type, keyed by the ushort that GetFilterShortId
 * derives from an int filter id, plus a running hand count, and merges such sets. AddData stores
 * the other set's StatData objects under keys it lacks, whereas CombineWith builds a fresh
 * StatData for them. HandsSet turns its stored hand ids into a handhistory query, and Player
 * hashes by nickname and room.
 */
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public Dictionary<ushort, StatData> FiltersData = new Dictionary<ushort, StatData>();

        [ProtoMember(2)]
        public int HandsCount { get; set; }

        /// <summary>
        /// Looks up by short id, so callers pass the full filter id; a missing filter yields null.
        /// </summary>
        public virtual StatData GetStatData(int filterId)
        {
            return FiltersData.TryGetValue(filterId.GetFilterShortId(), out StatData result) ? result : null;
        }

        public void AddStatData(int filterId, StatData statData)
        {
            // Dictionary.Add throws if this short id is already present, so each filter can be
            // added only once.
            FiltersData.Add(filterId.GetFilterShortId(), statData);
        }

        public int GetOpportunities(int filterId)
        {
            // A missing filter counts as zero opportunities instead of failing.
            return FiltersData.TryGetValue(filterId.GetFilterShortId(), out StatData statData) ? statData.Opportunities : 0;
        }

        public GameTypeStatData AddData(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> pair in gameTypeStatData.FiltersData)
            {
                // Existing entries absorb the other's counts; new keys reuse the other's object,
                // so later changes to it show up here too.
                if (FiltersData.TryGetValue(pair.Key, out StatData statData))
                    statData.AddData(pair.Value);
                else
                    FiltersData.Add(pair.Key, pair.Value);
            }
            HandsCount += gameTypeStatData.HandsCount;
            return this;
        }

        public GameTypeStatData CombineWith(GameTypeStatData gameTypeStatData)
        {
            foreach (KeyValuePair<ushort, StatData> pair in gameTypeStatData.FiltersData)
            {
                if (!FiltersData.TryGetValue(pair.Key, out StatData statData))
                {
                    // The source entry is added into a new object rather than stored, so this set
                    // does not share it.
                    statData = new StatData();
                    statData.AddData(pair.Value);
                    FiltersData.Add(pair.Key, statData);
                }
                else
                    statData.AddData(pair.Value);
            }
            HandsCount += gameTypeStatData.HandsCount;
            return this;
        }
    }

    [ProtoContract]
    public struct FilterStatData
    {
        public ushort FilterShortId;
        public StatData StatData;

        public FilterStatData(ushort filterShortId, StatData statData)
        {
            FilterShortId = filterShortId;
            StatData = statData;
        }
    }

    public static class FilterStatDataExt
    {
        public static double StatValue(this FilterStatData statData)
        {
            // Rounded percentage of cases over opportunities; Math.Round rounds halves to even, so
            // 1 case in 8 gives 12.5 and then 12, while 3 in 12 gives 25.
            return statData.StatData.Cases == 0 ? 0 : Math.Round(statData.StatData.Cases / (double)statData.StatData.Opportunities * 100);
        }

        public static FilterStatData ToFsd(this StatData statData, ushort filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }

    [ProtoContract]
    public class HandsSet
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public int FilterId;
        [ProtoMember(4)]
        public List<int> HandsIds;
        [ProtoMember(5)]
        public string ProgressDescription;

        public override string ToString()
        {
            return Name;
        }

        public string GetHandsQuery()
        {
            var handsQueryStr =
                new System.Text.StringBuilder(
                    "SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");
            for (int i = 0; i < HandsIds.Count; ++i)
            {
                // A comma follows every id but the last, so ids 5 and 9 give "in (5,9)".
                handsQueryStr.Append(HandsIds[i] + (i == HandsIds.Count - 1 ? "" : ","));
            }

            handsQueryStr.Append(")");
            return handsQueryStr.ToString();
        }
    }

    public class HitCaseOpp
    {
        public bool Hit;
        public bool Case;
        public bool Opp;
    }

    public partial class GetCharStrByName : IGetCharacterticString
    {
    }

    public class GetCharStrByToString : IGetCharacterticString
    {
        public string GetCharString(object obj)
        {
            return obj.ToString();
        }
    }

    public class Player
    {
        public Poker.NicknameRoom NicknameRoom => Nickname.ToNicknameRoom(Room);
        public Poker.Rooms Room;
        public string Nickname;
        public BaseStats BaseStats;

        /// <summary>
        /// Matches the hash of an equivalent NicknameRoom value, so both identify a player the same
        /// way.
        /// </summary>
        public override int GetHashCode()
        {
            return new Poker.NicknameRoom { Nickname = Nickname, Room = Room }.GetHashCode();
        }
    }
}
