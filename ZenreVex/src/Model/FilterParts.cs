using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>Keys of Filter.HandOptions; a flag is set by the presence of its key.</summary>
    public enum HandOptionParameters
    {
        PlayersPosition,
        PlayersInHandLeft,
        PlayersInHandRight,
        BBHiddenRight,
        BuyInHiddenRight,
        Max_Big_Blind_Size,
        Max_Blind_Size
    }

    /// <summary>Keys of ActionInFilter.Pars: range bounds (…Left/…Right) and flags (present = set).</summary>
    public enum ActionParameters
    {
        AmountInBBLeft, AmountInBBRight, AmountInMLeft, AmountInMRight,
        AmountToPotLeft, AmountToPotRight, AmountToInitialPotLeft, AmountToInitialPotRight,
        AmountToPrevActionLeft, AmountToPrevActionRight, BetSizeToEffStackLeft, BetSizeToEffStackRight,
        PotBeforeActionLeft, PotBeforeActionRight,
        StacksizeInBBLeft, StacksizeInBBRight, StacksizeInMLeft, StacksizeInMRight, StacksizeToInitPotLeft, StacksizeToInitPotRight,
        EffStacksizeInBBLeft, EffStacksizeInBBRight, EffStacksizeInMLeft, EffStacksizeInMRight,
        EffStacksizeToPotLeft, EffStacksizeToPotRight, EffStacksizeToPrevActionLeft, EffStacksizeToPrevActionRight,
        EffStacksizeToInitPotLeft, EffStacksizeToInitPotRight,
        EffStacksizeAmongVpipedInBBLeft, EffStacksizeAmongVpipedInBBRight, EffStacksizeAmongVpipedInMLeft, EffStacksizeAmongVpipedInMRight,
        IsFirstNonFoldActionOnStreet, IsLastNonFoldActionOnStreet, IsInPositionToEveryone, IsOutOfPositionToEveryone,
        IsFirstPlayersActionOnStreet, IsLastPlayersActionOnStreet,
        OnlyAllin, ExcludeAllin, IsFish, IsReg, IsFishOrAtLeast2RegsLeft, IsHeroByNickname, IsNotHeroByNickname, IsHeroLeftInHand,
        PlayerStackSizeMinBB, PlayerStackSizeMaxBB, PlayersStackSizeMin, PlayersStackSizeMax,
        VpipStackMin, VpipStackMax, VpipStackMinBB, VpipStackMaxBB
    }

    public enum FilterActionTypes
    {
        PlayerBets, PlayerCalls, PlayerChecks, PlayerFolds, PlayerRaises,
        VillainBets, VillainCalls, VillainChecks, VillainFolds, VillainRaises
    }

    public enum HandStrengthOperators
    {
        And, Or, Not, AndNot, OrNot
    }

    /// <summary>One action of a row: who acts (player or a villain), how, from where, with which sizes and stats.</summary>
    [Serializable]
    [ProtoContract]
    public class ActionInFilter
    {
        [ProtoMember(1)]
        public ActionTypes Type;

        [ProtoMember(2)]
        public bool IsPlayersAction;

        [ProtoMember(3)]
        public Positions Positions;

        [ProtoMember(4)]
        public List<FilterStatRange> StatRanges = new List<FilterStatRange>();

        [ProtoMember(5)]
        public bool IsStatRangesAppliedToLeftVillains;

        [ProtoMember(6)]
        public int PlayerId;

        [ProtoMember(7)]
        public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();

        public bool IsDefault()
        {
            return false;
        }

        /// <summary>"Player raises [UTG, MP]" followed by one line per set parameter.</summary>
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            var fonts = ConfigFilterDescription.I;
            var type = FilterActionTypesHelper.GetType(Type, IsPlayersAction).ToString();
            yield return new Run($"{Properties.FilterEditor.ResourceManager.GetString(type) ?? type}{(PlayerId > 0 ? " " + PlayerId : null)}"
                                 + (Positions != Positions.None ? $" [{Positions.ToStringRepresentation()}]" : null))
                .WithFontOptions(IsPlayersAction ? fonts.PlayersActionFont : fonts.VillainsActionFont);
            foreach (var par in Pars)
                yield return new Run($"{fonts.Indent}{par.Key.GetDescription()}: {par.Value}").WithFontOptions(fonts.DetailsFont);
            foreach (var statRange in StatRanges.NotNull())
                yield return new Run($"{fonts.Indent}{statRange.FilterId.GetFilter()?.Name}: {statRange.Range}").WithFontOptions(fonts.DetailsFont);
        }
    }

    [Serializable]
    [ProtoContract]
    public class ActionRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        public bool IsDefault()
        {
            return Actions.Count == 0;
        }
    }

    /// <summary>Conditions of a street: its action rows (OR between rows) and the street's start.</summary>
    [Serializable]
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1)]
        public Streets Street;

        [ProtoMember(2)]
        public List<ActionRow> ActionRows = new List<ActionRow>();

        [ProtoMember(3)]
        public StreetDetails StreetDetails;

        public StreetFilterOptions()
        {
        }

        public StreetFilterOptions(Streets street)
        {
            Street = street;
        }

        public StreetFilterOptions(Streets street, List<ActionInFilter> actions) : this(street)
        {
            ActionRows.Add(new ActionRow { Actions = actions });
        }

        public StreetFilterOptions(Streets street, params List<ActionInFilter>[] actionRows) : this(street)
        {
            ActionRows.AddRange(actionRows.Select(x => new ActionRow { Actions = x }));
        }

        public bool HasAction()
        {
            return ActionRows.Any(x => x.Actions.Count > 0);
        }

        public bool IsDefault()
        {
            return ActionRows.All(x => x.IsDefault()) && (StreetDetails == null || StreetDetails.IsDefault());
        }

        /// <summary>True when no action before this one in its row matches the predicate.</summary>
        public bool IsFirstAction(ActionInFilter action, Func<ActionInFilter, bool> predicate)
        {
            var row = ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            return row != null && !row.Actions.TakeWhile(x => x != action).Any(predicate);
        }
    }

    [Serializable]
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public Range InitialPlayersCountRange = new Range(2, 10);

        [ProtoMember(2)]
        public Range InitialPotRange = Range.ZeroToInf;

        public bool IsDefault()
        {
            return InitialPlayersCountRange.Equals(new Range(2, 10)) && InitialPotRange.IsZeroToInf;
        }

        public string GetDescription()
        {
            var lines = new List<string>();
            if (!InitialPlayersCountRange.Equals(new Range(2, 10)))
                lines.Add($"{Properties.FilterEditor.InitialPlayersCount}: {InitialPlayersCountRange}");
            if (!InitialPotRange.IsZeroToInf)
                lines.Add($"{Properties.FilterEditor.InitialPot}: {InitialPotRange}");
            return string.Join("\n", lines);
        }
    }

    /// <summary>A stat (the filter's) the acting player must have in the range, over at least MinOpportuniesCount opportunities.</summary>
    [Serializable]
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public Range Range = Range.ZeroTo100;

        [ProtoMember(2)]
        public int FilterId;

        [ProtoMember(3)]
        public int MinOpportuniesCount;
    }

    /// <summary>The hand's strength: the preflop range (169 cells) and the postflop expression.</summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public HandStrengthCard Card;

        [ProtoMember(2)]
        public bool[] PreflopRange = Enumerable.Repeat(true, 169).ToArray();

        [ProtoMember(3, IsRequired = true)]
        public bool IsFullPreflopRange = true;

        [ProtoAfterDeserialization]
        private void OnDeserialized()
        {
            // protobuf appends a stored array to the initial one; keep the stored cells.
            if (PreflopRange.Length > 169)
                PreflopRange = PreflopRange.Skip(PreflopRange.Length - 169).ToArray();
        }

        public bool IsDefalut()
        {
            return IsFullPreflopRange && (Card == null || Card.IsEmpty);
        }

        public bool DependsOnBoard()
        {
            return Card != null && !Card.IsEmpty;
        }

        public bool DependsOnHoleCardsPS()
        {
            return !IsFullPreflopRange || (Card != null && Card.GetAllCells().Any(x => x.RequiresKnowCards));
        }

        public TextBlock GetDescriptionView()
        {
            var tb = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };
            if (!IsFullPreflopRange)
                tb.Inlines.Add(new Run($"{Properties.FilterEditor.PreflopRange}: {PreflopRange.Count(x => x)}/169\n"));
            if (Card != null && !Card.IsEmpty)
                tb.Inlines.Add(new Run(Card.GetDescription()));
            return tb;
        }
    }

    /// <summary>An expression of cells and operators; a nested card is a bracketed sub-expression.</summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();

        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        public IEnumerable<HandStrengthCardCell> GetAllCells()
        {
            return Items.SelectMany(x => x is HandStrengthCard card ? card.GetAllCells() : x is HandStrengthCardCell cell ? new[] { cell } : Enumerable.Empty<HandStrengthCardCell>());
        }

        public Streets? LastStreet()
        {
            var cells = GetAllCells().ToList();
            if (cells.Any(x => x.RiverHandValueMask != 0 || x.RiverBoardMask != 0)) return Streets.River;
            if (cells.Any(x => x.TurnHandValueMask != 0 || x.TurnBoardMask != 0)) return Streets.Turn;
            if (cells.Any(x => x.FlopHandValueMask != 0 || x.FlopBoardMask != 0)) return Streets.Flop;
            return null;
        }

        public string GetDescription()
        {
            return string.Join(" ", Items.Select(x => x is HandStrengthCard card ? $"({card.GetDescription()})"
                : x is HandStrengthCardOperator op ? op.Operator.ToString().ToUpper() : ((HandStrengthCardCell)x).GetDescription()));
        }
    }

    /// <summary>Hand values and board textures required per street; within a mask any set bit may hit.</summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask;

        [ProtoMember(2)]
        public HandValues TurnHandValueMask;

        [ProtoMember(3)]
        public HandValues RiverHandValueMask;

        [ProtoMember(4)]
        public FlopBoard FlopBoardMask;

        [ProtoMember(5)]
        public TurnBoard TurnBoardMask;

        [ProtoMember(6)]
        public RiverBoard RiverBoardMask;

        /// <summary>The player's cards must be known to check the cell.</summary>
        public bool RequiresKnowCards => FlopHandValueMask != 0 || TurnHandValueMask != 0 || RiverHandValueMask != 0;

        /// <summary>The cell checks the board itself.</summary>
        public bool RequiresBoardHit => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;

        public bool IsEmpty => !RequiresKnowCards && !RequiresBoardHit;

        public string GetDescription()
        {
            string Names<TE>(TE mask) where TE : Enum => string.Join(", ", Enum.GetValues(typeof(TE)).Cast<TE>().Where(x => Convert.ToInt64(x) != 0 && mask.HasFlag(x))
                .Select(x => Properties.HandStrengths.ResourceManager.GetString(x.ToString()) ?? x.ToString()));
            var parts = new List<string>();
            if (FlopHandValueMask != 0 || FlopBoardMask != 0) parts.Add($"{Streets.Flop}: {Names(FlopHandValueMask)} {Names(FlopBoardMask)}".Trim());
            if (TurnHandValueMask != 0 || TurnBoardMask != 0) parts.Add($"{Streets.Turn}: {Names(TurnHandValueMask)} {Names(TurnBoardMask)}".Trim());
            if (RiverHandValueMask != 0 || RiverBoardMask != 0) parts.Add($"{Streets.River}: {Names(RiverHandValueMask)} {Names(RiverBoardMask)}".Trim());
            return "[" + string.Join("; ", parts) + "]";
        }
    }

    [Serializable]
    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        [ProtoMember(1)]
        public HandStrengthOperators Operator;
    }
}

namespace ZenreVex.FilterEditor
{
    /// <summary>A hand found by a filter test and the player it hit.</summary>
    public class HandHitedTest
    {
        public ParseAndProcess.Hand Hand;

        public string HitedPlayer;
    }
}

namespace ZenreVex.Model
{
    /// <summary>Street and action of a bet sizing option.</summary>
    public struct BetSizingOptionKey
    {
        public HandStage HandStage;

        public ActionTypes ActionType;
    }
}
