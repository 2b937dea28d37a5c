using System;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Model
{
    /// <summary>A named game type with the popup and HUD profiles and the fish/reg rule used for it.</summary>
    [Serializable]
    [ProtoContract]
    public class GameTypeOption
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public GameType GameType;

        [ProtoMember(4)]
        public int PopupProfileId;

        [ProtoMember(5)]
        public int HudProfileId;

        [ProtoMember(6)]
        public FishRegOption FishRegOption;

        public GameTypeOption()
        {
        }

        /// <summary>The profiles are looked up by name; a missing rule means the default one.</summary>
        public GameTypeOption(int id, string name, GameType gameType, string hudProfileName, string popupProfileName, FishRegOption fishRegOption)
        {
            Id = id;
            Name = name;
            GameType = gameType;
            HudProfileId = Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault(x => x.Name == hudProfileName)?.Id ?? 0;
            PopupProfileId = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault(x => x.Name == popupProfileName)?.Id ?? 0;
            FishRegOption = fishRegOption ?? FishRegOption.Default;
        }

        public PopupProfile PopupProfile => Workflow.Get<Repository<PopupProfile>>().GetById(PopupProfileId);

        public HudProfile HudProfile => Workflow.Get<Repository<HudProfile>>().GetById(HudProfileId);

        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Which hands a game type covers. Cash/tourney and the limit kinds are alternatives (none set means any);
    /// Zoom and Cap, when set, are required.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        [ProtoMember(1, IsRequired = true)]
        public bool IsCash = true;

        [ProtoMember(2)]
        public bool IsTourney;

        [ProtoMember(3)]
        public bool IsNoLimit;

        [ProtoMember(4)]
        public bool IsLimit;

        [ProtoMember(5)]
        public bool IsPotLimit;

        [ProtoMember(6, IsRequired = true)]
        public bool IsNoLimitOrPotLimit = true;

        [ProtoMember(7)]
        public bool IsZoom;

        [ProtoMember(8)]
        public bool IsCap;

        [ProtoMember(9)]
        public Range PlayersInHandRange = new Range(2, 10);

        [ProtoMember(10)]
        public Range BBAmountRange = Range.ZeroToInf;

        private bool AnyStructure => !IsNoLimit && !IsLimit && !IsPotLimit && !IsNoLimitOrPotLimit;

        private bool AllowsStructure(bool limit, bool potLimit)
        {
            if (AnyStructure) return true;
            if (limit) return IsLimit;
            if (potLimit) return IsPotLimit || IsNoLimitOrPotLimit;
            return IsNoLimit || IsNoLimitOrPotLimit;
        }

        public bool Hits(Hand hand)
        {
            return (hand.IsTourney ? IsTourney : IsCash)
                   && AllowsStructure(hand.IsLimit, hand.IsPotLimit)
                   && (!IsZoom || hand.IsZoom)
                   && (!IsCap || hand.IsCap)
                   && PlayersInHandRange.Contains(hand.Players.Count)
                   && BBAmountRange.Contains(hand.BBAmount);
        }

        /// <summary>True when every hand this game type covers is also covered by other.</summary>
        public bool IsSubtypeOf(GameType other)
        {
            return (!IsCash || other.IsCash) && (!IsTourney || other.IsTourney)
                   && new[] { (false, false), (false, true), (true, false) }.All(s => !AllowsStructure(s.Item1, s.Item2) || other.AllowsStructure(s.Item1, s.Item2))
                   && (!other.IsZoom || IsZoom) && (!other.IsCap || IsCap)
                   && other.PlayersInHandRange.Contains(PlayersInHandRange)
                   && other.BBAmountRange.Contains(BBAmountRange);
        }

        public bool Equals(GameType other)
        {
            return other != null && IsCash == other.IsCash && IsTourney == other.IsTourney && IsNoLimit == other.IsNoLimit
                   && IsLimit == other.IsLimit && IsPotLimit == other.IsPotLimit && IsNoLimitOrPotLimit == other.IsNoLimitOrPotLimit
                   && IsZoom == other.IsZoom && IsCap == other.IsCap
                   && Equals(PlayersInHandRange, other.PlayersInHandRange) && Equals(BBAmountRange, other.BBAmountRange);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GameType);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(IsCash, IsTourney, IsLimit, IsPotLimit, IsZoom, IsCap, PlayersInHandRange?.Left, PlayersInHandRange?.Right);
        }
    }
}
