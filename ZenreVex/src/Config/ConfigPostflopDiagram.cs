/*
 * Keeps the postflop diagram's display flags, font sizes and per-street lists of filter group ids
 * as a lazily loaded singleton. Callers read one street's list or the union of all three. Default
 * builds a fresh instance whose lists come from looking up named filters in the FilterGroup
 * repository, and ConfigViewModelBase.ResetToDefault calls it because this class implements
 * IHasDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config.Postflop_Diagram;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [AutoView()]
    [ConfigAttribute()]
    [ViewModelAttribute(typeof(ConfigPostflopDiagramViewModel))]
    public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>, IHasDefault<ConfigPostflopDiagram>
    {
        private static ConfigPostflopDiagram instance;

        [ProtoMember(1)]
        public bool IsVertical;


        [ProtoMember(2)]
        public bool ShowPercents;


        [ProtoMember(3)]
        public bool ShowHandsCount;


        [ProtoMember(4)]
        public bool ShowWeakHandsPercent;


        [ProtoMember(5)]
        public bool IndicatorsHasEqualSizes;


        [ProtoMember(6)]
        public bool DivideValuesByWtsd;

        /// <summary>
        /// Ids here are FilterGroup.Id values: Default fills them by name lookup, while new
        /// ConfigPostflopDiagram() leaves them empty.
        /// </summary>
        [ProtoMember(7)]
        [AutoView(IsIngored = true)]
        public List<int> FlopGroups = new List<int>();

        [ProtoMember(8)]
        [AutoView(IsIngored = true)]
        public List<int> TurnGroups = new List<int>();

        [ProtoMember(9)]
        [AutoView(IsIngored = true)]
        public List<int> RiverGroups = new List<int>();

        /// <summary>
        /// Font size
        /// </summary>
        [ProtoMember(10)]
        public double HandsCountFontSize;

        /// <summary>
        /// Font size
        /// </summary>
        [ProtoMember(11)]
        public double WeakHandsPercentFontSize;

        public static ConfigPostflopDiagram I
        {
            get
            {
                return instance ?? (instance = new ConfigPostflopDiagram().Load());
            }
        }

        public List<int> GetPostflopGroups(Streets street)
        {
            // The live list is returned, not a copy, so adding or removing ids through it changes
            // this configuration, and preflop or any other non-postflop street throws
            // ArgumentException.
            if (street == Streets.Flop)
                return FlopGroups;
            if (street == Streets.Turn)
                return TurnGroups;
            if (street == Streets.River)
                return RiverGroups;

            throw new ArgumentException("Getting postflop groups for non potstlop street");
        }

        public IEnumerable<int> GetAllActiveGroups()
        {
            // Union removes duplicates, so an id chosen on both flop and turn appears once, at the
            // position it first takes in FlopGroups.
            return FlopGroups.Union(TurnGroups).Union(RiverGroups);
        }

        public ConfigPostflopDiagram Default()
        {
            // Names are all lower case because each filter's name is lowered before it is compared
            // with them.
            List<string> flopFilterNames = new List<string>
                {
                    "group flop overs kq, kj, qj",
                    "group flop trash",
                    "group flop ak, aq, aj",
                    "group flop ahigh",
                    "group flop gutshot",
                    "group flop draw",
                    "group flop pair + draw",
                    "group flop low pp",
                    "group flop lp",
                    "group flop mp",
                    "group flop tpwk",
                    "group flop tpgk",
                    "group flop overpair",
                    "group flop set",
                    "group flop 2pair+"
                };
            List<string> turnFilterNames = new List<string>
                {
                    "group turn overs kq, kj, qj",
                    "group turn trash",
                    "group turn overs ak, aq, aj",
                    "group turn ahigh",
                    "group turn gutshot",
                    "group turn draw",
                    "group turn draw + pair",
                    "group turn lp",
                    "group turn mp",
                    "group turn tpwk",
                    "group turn tpgk",
                    "group turn overpair",
                    "group turn set",
                    "group turn 2pair+"
                };

            List<string> riverFilterNames = new List<string>
                {
                    "group river missed overs",
                    "group river missed trash",
                    "group river ahigh",
                    "group river missed draw",
                    "group river lp",
                    "group river mp",
                    "group river tpwk",
                    "group river tptk",
                    "group river overpair",
                    "group river set",
                    "group river 2pair+"
                };

            // Only the three group lists are filled, so every flag stays false and both font sizes
            // stay 0 in the returned default.
            return new ConfigPostflopDiagram
            {
                FlopGroups = GetFilterGroupsIds(flopFilterNames).ToList(),
                TurnGroups = GetFilterGroupsIds(turnFilterNames).ToList(),
                RiverGroups = GetFilterGroupsIds(riverFilterNames).ToList()
            };
        }

        private static IEnumerable<int> GetFilterGroupsIds(List<string> filtersNames)
        {
            var filterGroupsRepo = Workflow.Get<Repository<FilterGroup>>();

            foreach (var filterName in filtersNames)
            {
                // The first group whose filter name matches wins, and when GetFilter yields null
                // the ?. chain gives null, the comparison is false and that group is passed over.
                var filterGroup = filterGroupsRepo.ListObjects.FirstOrDefault(x => MultyEntityExtensions.GetFilter(x.FilterId)?.Name.ToLower() == filterName);
                if (filterGroup == null)
                {
                    LogSessions.Main.LogError($"FilterGroup with filter's name \"{filterName}\" not found");
                    // An unmatched name is logged and dropped, so the result can be shorter than
                    // the name list: 15 flop names with two missing give 13 ids, still in name
                    // order.
                    continue;
                }

                yield return filterGroup.Id;
            }
        }
    }
}
