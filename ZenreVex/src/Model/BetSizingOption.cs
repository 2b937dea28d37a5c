/*
 * Describes one bet sizing choice as a protobuf-serialized record: an action type, a hand stage,
 * an amount range and flags for how that amount is measured. The With and Set methods change the
 * instance in place and return it, so calls can be chained after construction. Equals compares
 * field by field, and GetKey reduces an option to its hand stage and action type.
 */
using System;
using Range = ZenreVex.Common.Range;
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BetSizingOption : IEquatable<BetSizingOption>
    {
        [ProtoMember(1)] public int IdShort;
        [ProtoMember(2)] public string Description;
        /// <summary>
        /// protobuf-net writes required members even when they hold the default value.
        /// </summary>
        [ProtoMember(3, IsRequired = true)] public ActionTypes ActionType;
        [ProtoMember(5, IsRequired = true)] public HandStage HandStage;
        [ProtoMember(6)] public Range AmountRange;
        [ProtoMember(7, IsRequired = true)] public bool ToPot;
        [ProtoMember(8)] public bool InBB;
        [ProtoMember(9)] public bool ToPrevAction;
        [ProtoMember(10)] public Range StacksizeToXRange;
        [ProtoMember(11)] public bool IsAllin;
        [ProtoMember(12)] public bool NotAllin;
        [ProtoMember(13)] public bool InM;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithAmountRange(double left, double right)
        {
            AmountRange = new Range(left, right);
           
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetInBB(bool value = true)
        {
            ToPot = false;
            InBB = value;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetToPrevAction(bool value = true)
        {
            ToPot = false;
            ToPrevAction = value;
           
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithStackToPrevAction(double from, double to)
        {
            ToPrevAction = true;
            StacksizeToXRange = new Range(from, to);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(BetSizingOption other)
        {
            // Ranges are compared through their own Equals, and any single differing field makes
            // the options unequal.
            if (other.IdShort != IdShort
                || other.Description != Description
                || other.ActionType != ActionType
                || other.HandStage != HandStage
                || !other.AmountRange.Equals(AmountRange)
                || other.ToPot != ToPot
                || other.InBB != InBB
                || other.ToPrevAction != ToPrevAction
                || !other.StacksizeToXRange.Equals(StacksizeToXRange)
                || other.IsAllin != IsAllin
                || other.NotAllin != NotAllin)
                return false;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOptionKey GetKey()
        {
            // Options with the same stage and action but different ranges or flags yield equal
            // keys.
            var key = new BetSizingOptionKey();
            key.HandStage = HandStage;
            key.ActionType = ActionType;

            return key;
        }
    }
}
