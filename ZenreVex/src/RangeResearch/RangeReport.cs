/*
 * Describes a saved range-research report and the results it produces, using protobuf tags for
 * storage. RangeReport holds the filter settings: game type, colour marker, fish and reg flags,
 * base-stat ranges, a statistical expression, an optional room and a popup profile.
 * RangeReportResultHeader pairs a report with player counts. RangeReportResultData carries the
 * found players and their game-type stats, and RangeReportResult joins a header and its data.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        /// <summary>
        /// Protobuf tags identify stored fields; renumbering breaks reading saved reports.
        /// </summary>
        [ProtoMember(1)]
        public int GameTypeOptionId;
        [ProtoMember(2)]
        public Guid ColorMarkerId;
        [ProtoMember(3)]
        public bool IsFish;
        [ProtoMember(4)]
        public bool IsReg;
        [ProtoMember(5)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();
        [ProtoMember(6)]
        public StatisticalExpression Expression = new StatisticalExpression();
        [ProtoMember(7)]
        public Rooms? Room;
        [ProtoMember(8)]
        public int PopupProfileId;

        public bool IsDefault()
        {
            // Room, game type and popup profile are not checked, so a report differing only there
            // still counts as default.
            return ColorMarkerId == Guid.Empty && 
                !IsFish && !IsReg && BaseStatsRange.IsDefault()
                && Expression.FiltersIds.Count == 0;
        }
    }

    [ProtoContract]
    public class RangeReportResultHeader
    {
        /// <summary>
        /// Protobuf-net uses this parameterless constructor to create instances when it reads a
        /// header.
        /// </summary>
        public RangeReportResultHeader()
        {
        }

        /// <summary>
        /// The parameters go found, then processed, which is the reverse of the tag order, so
        /// callers must pass found before processed.
        /// </summary>
        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
        }

        [ProtoMember(1)]
        public RangeReport Report;
        [ProtoMember(2)]
        public int PlayersProcessed;
        [ProtoMember(3)]
        public int PlayersFound;
        [ProtoMember(4)]
        public int PlayersLoaded;
    }

    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public List<NicknameRoom> FoundPlayers;
        [ProtoMember(2)]
        public int PlayersProcessed;
        [ProtoMember(3)]
        public GameTypeStatData Data;

        public int PlayersFound
        {
            get
            {
                // Derived from the list, so it throws when FoundPlayers is null.
                return FoundPlayers.Count;
            }
        }
    }

    /// <summary>
    /// Unlike the header and data it holds, this class has no ProtoContract attribute.
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;
        public RangeReportResultData Data;
    }
}
