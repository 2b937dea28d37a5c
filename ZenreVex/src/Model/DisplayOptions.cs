/*
 * Holds the conditions that decide when a popup is shown, serialized with protobuf-net by tag
 * number, and turns them into yes/no decisions and a readable summary. The constructor puts every
 * condition into a neutral state, and the shared Default instance built that way is the reference
 * for IsDefault, IsDefaultProperty and the description code. Fields are grouped by the Initial and
 * Dynamic attributes. Reflection collects the non-neutral fields of each group, skips any marked
 * DescriptionIgnore, and renders each one either through a matching ...Description property or
 * through localized resources. ReplaceOptions layers one set of options onto another, and the
 * predicate methods tell callers whether a popup can match at hand start or depends on later
 * actions.
 */
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;
using System;
using Range = ZenreVex.Common.Range;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using ConfigFilterDescription = ZenreVex.DataView.ConfigFilterDescription;
using ZenreVex.DataView;
using ZenreVex.Poker;
using Common;
using ZenreVex.Properties;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Model
{
    /// <summary>
    /// ProtoMember numbers are the wire identity of each field, so renumbering a field or reusing a
    /// tag makes previously saved options load into the wrong member.
    /// </summary>
    [ProtoContract]
    public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
    {
        #region DynamicFilters

        /// <summary>
        /// Fields tagged Initial are gathered by GetInitialFields and listed under the initial
        /// header when their value differs from Default. The constructor opens this range, like
        /// every Range field, to ZeroToInf.
        /// </summary>
        [Initial, ProtoMember(1)]
        public Range InitialPlayersRange;

        [Initial, ProtoMember(2)]
        public Range BBRange;
        
        [Initial, ProtoMember(3)]
        public Range InitialStacksizeInMRange;

        [Initial, ProtoMember(4)]
        public Range EffInitialStacksizeInMRange;

        [Initial, ProtoMember(5)]
        public Range InitialStacksizeInBBRange;

        [Initial, ProtoMember(6)]
        public Range EffInitialStacksizeInBBRange;

        [Initial, ProtoMember(7)]
        public Range HandsRange;

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it equals the type's zero value.
        /// The constructor assigns all positions, so without this a saved zero value would come
        /// back as that default on load.
        /// </summary>
        [ProtoMember(10, IsRequired = true), Initial()]
        public Positions Position;

        [ProtoMember(11, IsRequired = true), Initial()]
        public Positions HerosPosition;


        [ProtoMember(12), Initial]
        public bool IsInPositionToHero;
        

        [ProtoMember(13), Initial]
        public bool IsOutOfPositionToHero;


        [ProtoMember(14), Initial]
        public bool IsReg;
        [ProtoMember(15), Initial]
        public bool IsFish;
        
        #endregion

        #region SpoilerFilters

        /// <summary>
        /// IsRequired keeps a saved false: the constructor sets all four street flags to true, and
        /// a false that is not written would be lost on load. DescriptionIgnore keeps these flags
        /// out of the generated description lines, because GetStreetsOptionsDecstiption renders
        /// them as a single line.
        /// </summary>
        [Dynamic, ProtoMember(17, IsRequired = true), DescriptionIgnore]
        public bool ShowOnPreflop;
        [Dynamic, ProtoMember(18, IsRequired = true), DescriptionIgnore]
        public bool ShowOnFlop;
        [Dynamic, ProtoMember(19, IsRequired = true), DescriptionIgnore]
        public bool ShowOnTurn;
        [Dynamic, ProtoMember(20, IsRequired = true), DescriptionIgnore]
        public bool ShowOnRiver;
        #endregion

        [ProtoMember(21), Initial]
        public Range HerosInitialStacksizeInBBRange;

        [ProtoMember(22), Initial]
        public Range HerosInitialStacksizeInMRange;


        [ProtoMember(23), Initial]
        public bool IsInPositionToHeroPreflop;

        [ProtoMember(24), Initial]
        public bool IsOutOfPositionToHeroPreflop;

        /// <summary>
        /// The constructor sets this to 2..10 rather than ZeroToInf. The predicates test it with
        /// IsFrom2To10, and IsDefault compares it with Default.
        /// </summary>
        [Dynamic, ProtoMember(26)]
        public Range PlayersLeftRange;


        [ProtoMember(27), Initial()]
        public bool IsZoom;

        [ProtoMember(28), Initial()]
        public bool IsPacific;

        [ProtoMember(29), Initial]
        public Range Ante;

        [ProtoMember(30), Initial]
        public Range EffInitialStackVsHeroInBB;

        [ProtoMember(31), Initial]
        public Range EffInitialStackVsHeroInM;

        [ProtoMember(32), Initial]
        public Range Chipsum;

        [ProtoMember(33), Initial]
        public bool IsNotPacific;

        /// <summary>
        /// Counted by IsDefault and HasDynamicOpitons, but not by CanHitOnHandStart or
        /// CanMissOnStartButHitOnAction.
        /// </summary>
        [ProtoMember(34), Dynamic]
        public bool HideWhenPlayerFolded;

        /// <summary>
        /// Chooses the "at least one" wording over "all" in FiltersToHitDescription.
        /// EqualsByReflection ignores it, and IsDefault does not check it.
        /// </summary>
        [ProtoMember(35), DescriptionIgnore]
        public bool IsIncludingFiltersOR;

        /// <summary>
        /// Defaults to true in the constructor, so IsRequired is needed to keep a saved false. It
        /// plays the same role for ExcludingFiltersDescription as the flag above plays for
        /// FiltersToHitDescription.
        /// </summary>
        [ProtoMember(36, IsRequired = true), DescriptionIgnore]
        public bool IsExcludingFiltersOR;

        /// <summary>
        /// These four action flags are treated as mutually exclusive by ReplaceOptions. Any one of
        /// them set makes CanHitOnHandStart return false.
        /// </summary>
        [ProtoMember(38), Dynamic]
        public bool IsPlayerDidOpenRaise;

        [ProtoMember(39), Dynamic]
        public bool IsPlayerDid3bet;

        [ProtoMember(40), Dynamic]
        public bool IsPlayerDidCall3bet;

        [ProtoMember(41), Dynamic]
        public bool IsPlayerDidCallOpenRaise;

        [ProtoMember(42), Dynamic()]
        public bool IsHuOnFlop;


        /// <summary>
        /// Don't show popup
        /// </summary>
        [ProtoMember(43), Initial]
        public bool IsIgnored;

        /// <summary>
        /// Этот стек берется по столу, т.е, если игрок потратил какие то фишки на префлопе/флопе и у него в результате стало 15 bb,
        /// то будет показыван отображение на флопе/терне/ривере в зависимости от этого ввода
        /// </summary>
        [ProtoMember(44), Dynamic]
        public Range EffStackOnFirstActionRange;


        [ProtoMember(45)]
        [Dynamic]
        public Range EffStackOnFirstActionAmongVpipedRange;


        /// <summary>
        /// Указывает чем будет исчислятся value из фильтра EffStackOnFirstActionRange - чипами или BB
        /// </summary>
        [ProtoMember(47, IsRequired = true), DescriptionIgnore]
        public bool IsEffStackOnFirstActionInBB;


        /// <summary>
        /// Указывает чем будет исчислятся value из фильтра EffStackOnFirstActionAmongVpipedRange - чипами или BB
        /// </summary>
        [ProtoMember(48, IsRequired = true), DescriptionIgnore]
        public bool IsEffStackOnFirstActionAmongVpipedInBB;


        [ProtoMember(49), Initial]
        public Range Opportunities;

        /// <summary>
        /// Идентификатор фильтра, который отвечает за количество голов(playerLeft >=2). 
        /// Сделано для корректного считывания данного фильтра, т.к в reflection
        /// фильтры перебираются в случайном порядке и, например, фильтр AnyOpponentAction может среагировать раньше playerLeft
        /// и выдасть HandStartin некорректные данные.
        /// </summary>
        [Initial, ProtoMember(50), DescriptionIgnore]
        public int OpportuniesFilterId;


        /// <summary>
        /// Filter ids, starting as an empty list. A non-empty list makes the options non-default
        /// and dynamic, and stops them from matching at hand start.
        /// </summary>
        [Dynamic, ProtoMember(16)]
        public List<int> FiltersToHit;

        [ProtoMember(25), Dynamic]
        public List<int> ExcludingFilters;
        

        [Initial, ProtoMember(52)]
        public Range EffInitialStackAmongNextPlayersInBB;

        [ProtoMember(53), Initial]
        public Range EffInitialStackAmongNextPlayersInM;

        /// <summary>
        /// OpportunitiesDescription appends the opportunities filter's name only when this is true.
        /// </summary>
        [Initial, ProtoMember(54), DescriptionIgnore]
        public bool IsOpportunityFilterIdSetManually;

        /// <summary>
        /// The constructor leaves both room lists null, and IsDefault treats any non-null list,
        /// even an empty one, as non-default. These fields carry neither Initial nor Dynamic, so
        /// the reflected description lines never include them.
        /// </summary>
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;

        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;

        /// <summary>
        /// Shared neutral instance that every "is this default" check compares against. Changing
        /// its fields would change what IsDefault, IsDefaultProperty and the description code
        /// consider neutral.
        /// </summary>
        public static DisplayOptions Default = new DisplayOptions();

        /// <summary>Neutral options: every range open, every position, shown on every street.</summary>
        public DisplayOptions()
        {
            // GetFields() returns the public fields, and the filter keeps only Range-typed ones,
            // so every Range condition starts fully open.
            foreach (var field in typeof(DisplayOptions).GetFields().Where(x => x.FieldType == typeof(Range)))
                field.SetValue(this, Range.ZeroToInf);
            // Must follow the loop above; the loop would otherwise overwrite these two ranges with
            // ZeroToInf.
            InitialPlayersRange = new Range(2, 10);
            PlayersLeftRange = new Range(2, 10);
            // All ten seat flags combined mean no position restriction. IsDefault compares against
            // this same combination.
            Position = HerosPosition = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            ShowOnPreflop = ShowOnFlop = ShowOnTurn = ShowOnRiver = true;
            // Excluding filters default to "at least one"; including filters keep false, which
            // means "all".
            IsExcludingFiltersOR = true;
            IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionAmongVpipedInBB = true;
            FiltersToHit = new List<int>();
            ExcludingFilters = new List<int>();
        }

        #region Visible methods

        /// <summary>
        /// An empty flag set is shown as the literal NONE instead of being passed to
        /// ToStringRepresentation.
        /// </summary>
        public string PositionDescription => $"{Properties.PopupHudEditor.PlayerPosition}: {(Position == Positions.NONE ? "NONE" : Position.ToStringRepresentation())}";
        
        
        public string HerosPositionDescription => $"{Properties.PopupHudEditor.HerosPosition}: {(HerosPosition == Positions.NONE ? "NONE" : HerosPosition.ToStringRepresentation())}";

        public string IsIgnoredDescription => Properties.PopupHudEditor.DoNotShow;
        

        /// <summary>
        /// Looked up by GetFieldDescription for the Opportunities field. The filter's name is
        /// appended only when the id is a valid Filter id and was set manually; otherwise only the
        /// label goes to GetDescription.
        /// </summary>
        public string OpportunitiesDescription
            => Opportunities.GetDescription($"{Properties.Poker.Opportunities}" + (OpportuniesFilterId.IsValidEntityId<Filter>() ? $" {(IsOpportunityFilterIdSetManually? OpportuniesFilterId.GetFilter().Name : null)}" : null), 2);

        /// <summary>
        /// Header line chosen by the OR flag, then one line per filter: ids are resolved with
        /// GetFilters, NotNull is applied, and each name is prefixed with the shared indent.
        /// </summary>
        public string FiltersToHitDescription => 
            $"\n{Properties.PopupHudEditor.ShowWhenPlayerHits} {(IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n"
                + FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

        public string ExcludingFiltersDescription =>
            $"\n{Properties.PopupHudEditor.DontShowWhenPlayerHits} {(IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n"
                + ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

        public string RoomsDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Including rooms take priority over excluding ones. A list whose count equals
                // RoomsCount is treated as covering every room and produces no text.
                if (IncludingRooms?.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount)
                {
                    // Only the first three names are shown. For example, five including rooms give
                    // "Rooms: A, B, C..." with the remaining two replaced by the ellipsis.
                    return $"{Properties.Poker.Rooms}: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(IncludingRooms.Count > 3 ? "..." : null)}";
                }
                else if (ExcludingRooms?.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount)
                {
                    return $"{Properties.Common.Not} {Properties.Poker.Rooms}: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(ExcludingRooms.Count > 3 ? "..." : null)}";
                }

                return null;
            }
        }

        #endregion

        #region Defaults

        /// <summary>
        /// Returns false as soon as any condition differs from the neutral state set by the
        /// constructor. The OR flags, the two InBB unit flags and the opportunities filter id are
        /// not checked, so changing only those still counts as default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            if (IsReg
                || IsFish
                || IsPlayerDid3bet
                || IsPlayerDidCall3bet
                || IsPlayerDidCallOpenRaise
                || IsPlayerDidOpenRaise
                || IsZoom
                || ShowOnFlop != Default.ShowOnFlop || ShowOnPreflop != Default.ShowOnPreflop || ShowOnTurn != Default.ShowOnTurn || ShowOnRiver != Default.ShowOnRiver
                || HandsRange.IsZeroToInf == false
                || HerosInitialStacksizeInBBRange.IsZeroToInf == false
                || HerosInitialStacksizeInMRange.IsZeroToInf == false
                || !InitialPlayersRange.Equals(Default.InitialPlayersRange)
                || IsInPositionToHero || IsOutOfPositionToHero || IsInPositionToHeroPreflop || IsOutOfPositionToHeroPreflop
                || InitialStacksizeInBBRange.IsZeroToInf == false
                || InitialStacksizeInMRange.IsZeroToInf == false || EffInitialStacksizeInBBRange.IsZeroToInf == false
                || EffInitialStacksizeInMRange.IsZeroToInf == false || EffInitialStackVsHeroInBB.IsZeroToInf == false
                || EffInitialStackVsHeroInM.IsZeroToInf == false || EffInitialStackAmongNextPlayersInBB.IsZeroToInf == false
                || EffInitialStackAmongNextPlayersInM.IsZeroToInf == false
                || IsPacific || IsNotPacific
                || ExcludingFilters.Count != 0 || FiltersToHit.Count != 0
                || Ante.IsZeroToInf == false
                || BBRange.IsZeroToInf == false
                || Chipsum.IsZeroToInf == false
                || EffStackOnFirstActionRange.IsZeroToInf == false
                || EffStackOnFirstActionAmongVpipedRange.IsZeroToInf == false
                || IsHuOnFlop
                || Opportunities.IsZeroToInf == false
                || HerosPosition != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
                    Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                || Position != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2
                    | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                || !PlayersLeftRange.Equals(Default.PlayersLeftRange)
                || IncludingRooms != null
                || ExcludingRooms != null
                || IsIgnored
                || HideWhenPlayerFolded)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region HelperMethods

        /// <summary>
        /// Реплейсит нейтралы
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplayOptions ReplaceOptions(DisplayOptions options)
        {
            // CopyNonDefaultValuesTo is applied first, and the clean-up below then clears
            // conflicting flags on this instance according to what the incoming options set.
            // Returns this, so calls can be chained.
            options.CopyNonDefaultValuesTo(this);

            // Each pair is mutually exclusive. If the incoming options set both members of a pair,
            // both are cleared here, because each check clears the other flag after the copy.
            if (options.IsInPositionToHero)
                this.IsOutOfPositionToHero = false;
            if (options.IsOutOfPositionToHero)
                this.IsInPositionToHero = false;

            if(options.IsPacific)
                this.IsNotPacific = false;
            if (options.IsNotPacific)
                this.IsPacific = false;

            if (options.IsFish)
            {
                this.IsReg = false;
            }
            if (options.IsReg)
            {
                this.IsFish = false;
            }

            if (options.IsInPositionToHeroPreflop)
                this.IsOutOfPositionToHeroPreflop = false;
            if (options.IsOutOfPositionToHeroPreflop)
                this.IsInPositionToHeroPreflop = false;

            // Keeps at most one action flag. For example, incoming 3bet and OpenRaise together:
            // the 3bet block clears OpenRaise and the OpenRaise block clears 3bet, so all four end
            // up false.
            if (options.IsPlayerDid3bet)
            {
                this.IsPlayerDidCall3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
                this.IsPlayerDidOpenRaise = false;
            }

            if (options.IsPlayerDidCall3bet)
            {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
                this.IsPlayerDidOpenRaise = false;
            }

            if (options.IsPlayerDidCallOpenRaise)
            {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidCall3bet = false;
                this.IsPlayerDidOpenRaise = false;
            }

            if (options.IsPlayerDidOpenRaise)
            {
                this.IsPlayerDid3bet = false;
                this.IsPlayerDidCall3bet = false;
                this.IsPlayerDidCallOpenRaise = false;
            }

            // Room lists are replaced with a copy only when the incoming list is non-empty. A null
            // or empty incoming list leaves this instance's rooms unchanged.
            if(options.IncludingRooms != null && options.IncludingRooms.Count > 0)
            {
                this.IncludingRooms = options.IncludingRooms.ToList();
            }
            if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
            {
                this.ExcludingRooms = options.ExcludingRooms.ToList();
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ToShowOnStreet(Streets street)
        {
            // Any street value other than the four listed returns false, so the popup is hidden
            // there.
            switch (street)
            {
                case Streets.Preflop: return ShowOnPreflop;
                case Streets.Flop: return ShowOnFlop;
                case Streets.Turn: return ShowOnTurn;
                case Streets.River: return ShowOnRiver;

                default: return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMissOnStartButHitOnAction()
        {
            // Returns false only when the popup can be decided entirely at preflop start: shown on
            // preflop, no action flags, no heads-up-on-flop, no filters to hit, both first-action
            // stack ranges open, and players left at 2..10. Excluding filters and
            // HideWhenPlayerFolded are not considered here.
            if (ShowOnPreflop && IsPlayerDid3bet == false && IsPlayerDidCall3bet == false && IsPlayerDidCallOpenRaise == false && IsPlayerDidOpenRaise == false && IsHuOnFlop == false  && FiltersToHit.Count == 0 &&
                EffStackOnFirstActionRange.IsZeroToInf && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf && PlayersLeftRange.IsFrom2To10)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasDynamicOpitons()
        {
            // Checks each field marked Dynamic against its neutral value. A hidden street, a
            // narrowed players-left range or a narrowed first-action stack range is enough to
            // return true.
            if (!(ShowOnFlop && ShowOnTurn && ShowOnRiver && PlayersLeftRange.IsFrom2To10 && EffStackOnFirstActionRange.IsZeroToInf && ShowOnPreflop))
            {
                return true;
            }

            if (FiltersToHit.Count > 0 || ExcludingFilters.Count > 0 || IsPlayerDid3bet || IsPlayerDidCall3bet || IsPlayerDidCallOpenRaise || 
                IsPlayerDidOpenRaise || IsHuOnFlop || HideWhenPlayerFolded)
            {
                return true;
            }

            if (EffStackOnFirstActionAmongVpipedRange.IsZeroToInf == false)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanHitOnHandStart()
        {
            // Hand-start matching requires preflop display and no condition that needs later
            // actions. Unlike CanMissOnStartButHitOnAction, this ignores PlayersLeftRange and
            // EffStackOnFirstActionRange.
            if (!ShowOnPreflop || FiltersToHit.Count != 0 || IsPlayerDid3bet || IsPlayerDidCall3bet ||
                IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsHuOnFlop)
            {
                return false;
            }

            if (EffStackOnFirstActionAmongVpipedRange.IsZeroToInf == false)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EqualsByReflection(DisplayOptions anotherOptions)
        {
            // Deep comparison with CompareNetObjects, leaving out static members. Options that
            // differ only in the AND/OR modes compare equal.
            return new CompareLogic(new ComparisonConfig
            {
                CompareStaticProperties = false,
                CompareStaticFields = false,
                MembersToIgnore = new List<string> { "IsIncludingFiltersOR", "IsExcludingFiltersOR" }
            }).Compare(this, anotherOptions).AreEqual;
        }

        /// <summary>Every field equal, list fields compared by their items (a null list equals an empty one).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CollectionPropertiesEquals(DisplayOptions anotherOptions)
        {
            // Walks public instance fields only. For lists, order matters, so [1,2] and [2,1]
            // differ, while null and an empty list compare equal. Other fields use object.Equals,
            // so Range equality comes from Range's own Equals.
            return typeof(DisplayOptions).GetFields(BindingFlags.Public | BindingFlags.Instance).All(f =>
            {
                object a = f.GetValue(this), b = f.GetValue(anotherOptions);
                return a is System.Collections.IList || b is System.Collections.IList
                    ? (a as System.Collections.IEnumerable ?? new object[0]).Cast<object>().SequenceEqual((b as System.Collections.IEnumerable ?? new object[0]).Cast<object>())
                    : object.Equals(a, b);
            });
        }

        #endregion

        #region GetFieldInfo

        public bool ShowOnAllStreets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get =>
                ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBlock GetDescriptionView()
        {
            // Every run is followed by a LineBreak. LineBreaks already in the sequence, such as
            // the section separator, are added without an extra one.
            TextBlock tb = new TextBlock();

            GetDescriptionInlines().ForEach(x =>
            {
                tb.Inlines.Add(x);
                if (!(x is LineBreak))
                    tb.Inlines.Add(new LineBreak());
            });

            // Drops the final inline, which removes the trailing break so the text does not end on
            // an empty line.
            tb.Inlines.Remove(tb.Inlines.LastInline);

            return tb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            // Lazy iterator: the description text reflects the field values at the time the caller
            // enumerates it.
            ConfigFilterDescription font = ConfigFilterDescription.I;

            bool initialPrinted = false;

            // Custom ...Description properties are fetched once and shared by both sections, so
            // the per-field lookups do not repeat the reflection.
            List<PropertyInfo> customDescriptions = GetCustomDescriptions().ToList();

            foreach (string x in GetInitialDescriptionStrokes(customDescriptions))
            {
                // The initial header is written only when at least one initial line exists, and it
                // is written once, before that first line.
                if (!initialPrinted)
                {
                    yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(font.Header1);
                    initialPrinted = true;
                }

                yield return new Run(x).WithFontOptions(font.DisplayOptionsFont);
            }

            // The extra LineBreak, together with the one that follows each run, leaves a blank
            // line between the initial and dynamic sections.
            if (initialPrinted)
            {
                yield return new LineBreak();
            }

            // The dynamic lines are enumerated here and again below; they are recomputed each
            // time. The header also appears when only the street restriction is present.
            if (ShowOnAllStreets == false || GetDynamicDecriptionStrokes(customDescriptions).Any())
            {
                yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(font.Header1);
            }

            if (!ShowOnAllStreets)
                yield return new Run(GetStreetsOptionsDecstiption()).WithFontOptions(font.DisplayOptionsFont);

            foreach (string x in GetDynamicDecriptionStrokes(customDescriptions))
            {
                yield return new Run(x).WithFontOptions(font.DisplayOptionsFont);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStreetsOptionsDecstiption()
        {
            string onStreetsDescr;
            if (ShowOnAllStreets)
                return null;
            // Each shown street adds its name plus a trailing comma, and CutLastChar is then
            // applied. For example, flop and turn only give "<ShowOn> Flop, Turn," before that
            // call.
            onStreetsDescr = $"{Properties.PopupHudEditor.ShowOn}";
            if (ShowOnPreflop)
                onStreetsDescr += " Preflop,";
            if (ShowOnFlop)
                onStreetsDescr += " Flop,";
            if (ShowOnTurn)
                onStreetsDescr += " Turn,";
            if (ShowOnRiver)
                onStreetsDescr += " River,";
            onStreetsDescr = onStreetsDescr.CutLastChar();
            return onStreetsDescr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            // Only Initial fields not marked DescriptionIgnore whose value differs from Default
            // produce a line.
            return GetInitialFields().Where(a => !IsDefaultProperty(a)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetDynamicFields().Where(a => !IsDefaultProperty(a)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDefaultProperty(FieldInfo a)
        {
            object value = a.GetValue(this);
            object defValue;
            // For lists, only the item count is compared with Default's list, or with zero when
            // Default has none; the contents are not compared. A null list is not an IList here,
            // so it falls through to object.Equals and matches only a null default.
            if (value is System.Collections.IList)
            {
                defValue = a.GetValue(Default);
            
                return defValue != null ?
                       defValue.Cast<System.Collections.IList>().Count == value.Cast<System.Collections.IList>().Count : 
                       value.Cast<System.Collections.IList>().Count == 0;
            }

            return object.Equals(value, a.GetValue(Default));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
        {
            // A property named after the field plus "Description" takes precedence. For example,
            // the Position field uses PositionDescription, and FiltersToHit uses
            // FiltersToHitDescription.
            PropertyInfo customDescription = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");

            if (customDescription != null)
                return (string)customDescription.GetValue(this);

            if (fieldInfo.FieldType == typeof(Range))
            {
                return AutoDescriptionHelper.GetRangeDescription((Range)fieldInfo.GetValue(this), fieldInfo.Name, typeof(Properties.PopupHudEditor));
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                // The resource string is looked up by the field's own name on PopupHudEditor. A
                // false value gets the localized "Not" prefix.
                return (((bool)fieldInfo.GetValue(this)) ? null : Properties.Common.Not) + 
                    (string)typeof(Properties.PopupHudEditor).GetProperty(fieldInfo.Name).GetValue(null, null);
            }

            // Any other field type must have a matching ...Description property; otherwise
            // describing that field throws.
            throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetInitialFields()
        {
            // GetFieldsWithAttribute is applied to the Initial attribute, and DescriptionIgnore
            // then excludes fields such as OpportuniesFilterId and
            // IsOpportunityFilterIdSetManually.
            return typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetDynamicFields()
        {
            return typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PropertyInfo> GetAllProperties()
        {
            return typeof(DisplayOptions).GetProperties().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<PropertyInfo> GetCustomDescriptions()
        {
            // Returns every public property whose name ends with "Description".
            // GetFieldDescription then picks one by exact name, so properties with no matching
            // field are not used by it.
            return typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            // Union removes duplicates and keeps first-seen order. For example, [3,5] to hit and
            // [5,7] excluding yield 3, 5, 7.
            foreach (int filterId in FiltersToHit.Union(ExcludingFilters))
            {
                yield return filterId;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            // An id of 0, the int default, means no opportunities filter is set, so nothing is
            // yielded.
            if (OpportuniesFilterId != default)
            {
                yield return OpportuniesFilterId;
            }
        }

        #endregion
    }
}
