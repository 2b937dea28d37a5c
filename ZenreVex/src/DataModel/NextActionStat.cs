/*
 * Keeps poker next-action statistics as packed counters, where each long field holds three 21-bit
 * lanes, one per action, and a Cases field counts how often an action was taken while the matching
 * Opps field counts the chances to take it. NextActionStatDataSet holds these pairs for two sides,
 * chosen by isHerosStat and stored in the Heros and Vills fields. NextHerosActionsStatData holds
 * only the Heros pairs, with the same lane layout and wire tags. In both classes, Increment
 * records one action, AddData merges another set lane by lane, and Clone builds a copy through
 * AddData. The Value properties unpack a case lane and its opp lane and pass both counts to
 * StatValueHelper.GetStatValue to get a StatValue.
 */
using System;
using ZenreVex.Poker;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Holds eight packed longs, four for the Heros side and four for the Vills side. Each side has
    /// a fold/call/raise pair and a bet/check pair, with a Cases field and an Opps field in each
    /// pair. All fields are public and serialized by protobuf, so any change to their meaning
    /// changes what stored data decodes to.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet : global::Common.ICloneable<NextActionStatDataSet>
    {
        /// <summary>
        /// The ProtoMember numbers are the wire tags for serialized data; renumbering or reusing
        /// one would misread data already stored.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCasesHeros = 0;
        /// <summary>
        /// Each Cases field pairs with the Opps field of the same name and lane; a percentage is
        /// read from the case lane over the opp lane at the same offset, so the two layouts must
        /// always match.
        /// </summary>
        [ProtoMember(2)]
        public long FoldCallRaiseOppsHeros = 0;

        /// <summary>
        /// Bet is counted at offset 21 and check at offset 0. Increment never writes offset 42 in
        /// the bet/check fields, so that lane only gets a value from merged or deserialized data.
        /// </summary>
        [ProtoMember(3)]
        public long BetCheckCasesHeros = 0;
        /// <summary>
        /// Read together with BetCheckCasesHeros by HeroBetsValue and HeroChecksValue; it is also
        /// one of the two fields HasOppsOnHerosAction tests.
        /// </summary>
        [ProtoMember(4)]
        public long BetCheckOppsHeros = 0;

        /// <summary>
        /// Written only when Increment is called with isHerosStat false. It uses the same fold 42,
        /// call 21, raise 0 lanes as the Heros pair.
        /// </summary>
        [ProtoMember(5)]
        public long FoldCallRaiseCasesVills = 0;
        /// <summary>
        /// Paired with FoldCallRaiseCasesVills and read by the Vill fold, call and raise value
        /// properties.
        /// </summary>
        [ProtoMember(6)]
        public long FoldCallRaiseOppsVills = 0;

        /// <summary>
        /// Same bet 21, check 0 layout as BetCheckCasesHeros, on the Vills side.
        /// </summary>
        [ProtoMember(7)]
        public long BetCheckCasesVills = 0;
        /// <summary>
        /// Together with FoldCallRaiseOppsVills, this is what HasOppsOnVillsAction tests.
        /// </summary>
        [ProtoMember(8)]
        public long BetCheckOppsVills = 0;

        /// <summary>
        /// data is dereferenced without a null check, so passing null throws
        /// NullReferenceException. Example: if this set's call opp lane holds 2 and data's holds 5,
        /// that lane becomes 7 and the fold and raise lanes of the field keep their own sums.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet AddData(NextActionStatDataSet data)
        {
            // Merges another set into this one lane by lane and returns this so calls can chain.
            // Each long holds three 21-bit counters at bit offsets 42, 21 and 0, so each lane runs
            // from 0 to 2097151 and bits 63 up are not used.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 42));
            // Lanes are copied one at a time so a sum in one 21-bit lane cannot carry into its
            // neighbour the way a plain addition of the whole long could; keep this per-lane form.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 21));
            // Offset 0 is the last of the three lanes; the same three offsets, 42, 21 and 0, are
            // repeated for every field below.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 0));

            // Opp lanes are merged along with the case lanes, so a merged percentage equals the
            // ratio of the summed cases to the summed opps.
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 42));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 21));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 0));

            // Offset 42 is merged here as well, even though Increment never fills it for
            // bet/check.
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 42));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 21));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 0));

            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 42));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 21));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 0));

            // The Vills fields follow the same three-lane merge as the Heros fields above.
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 42));
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 21));
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 0));

            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 42));
            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 21));
            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 0));

            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 42));
            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 21));
            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 0));

            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 42));
            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 21));
            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 0));
            // AddData changes this instance in place rather than building a new one, so any other
            // reference to it sees the merged counts.
            return this;
        }
        /// <summary>
        /// If both hitCase and hitOpp are false, no field changes. Example: Increment(true, Call,
        /// true, true) followed by Increment(true, Call, false, true) leaves call cases at 1 and
        /// call opps at 2, so HeroCallsValue is built from 1 and 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(bool isHerosStat, ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            // Records one observed action. Case and opp are counted apart, so an action may add an
            // opportunity without a case, and the percentage then drops.
            if (isHerosStat)
            {
                // Only fold, call, raise, bet and check are counted; any other action type matches
                // no case and leaves every counter as it was.
                switch (actionType)
                {
                    // Fold uses the top lane, offset 42, of the fold/call/raise pair;
                    // HeroFoldsValue reads that same lane.
                    case ActionTypes.Fold:
                        // With hitCase false the field is assigned back to itself, leaving it
                        // unchanged; the same holds for hitOpp.
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, 1) : FoldCallRaiseOppsHeros;
                        break;
                    // Call uses the middle lane, offset 21, which HeroCallsValue reads.
                    case ActionTypes.Call:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, 1) : FoldCallRaiseOppsHeros;
                        break;
                    // Raise uses the bottom lane, offset 0, which HeroRaisesValue reads.
                    case ActionTypes.Raise:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, 1) : FoldCallRaiseOppsHeros;
                        break;
                    // Bet goes to offset 21 of the bet/check pair, not 42, so the bet/check fields
                    // only ever fill their lower two lanes.
                    case ActionTypes.Bet:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 21, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 21, 1) : BetCheckOppsHeros;
                        break;
                    // Check uses offset 0, which HeroChecksValue reads.
                    case ActionTypes.Check:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 0, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 0, 1) : BetCheckOppsHeros;
                        break;
                }
            }
            else
            {
                // Opponent counts use the same offsets as the hero counts above, only in the Vills
                // fields.
                switch (actionType)
                {
                    // From here on each case mirrors the one above with the same offset, so a
                    // change to one lane mapping has to be made in both branches and in
                    // NextHerosActionsStatData.
                    case ActionTypes.Fold:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 42, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 42, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Call:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 21, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 21, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Raise:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 0, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 0, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Bet:
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, 21, 21, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, 21, 21, 1) : BetCheckOppsVills;
                        break;
                    case ActionTypes.Check:
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, 21, 0, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, 21, 0, 1) : BetCheckOppsVills;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads lane 0 of both raise fields. The (int) casts cannot lose bits, because a 21-bit
        /// lane is at most 2097151 and fits in an int.
        /// </summary>
        public StatValue HeroRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 0)); }
        }
        /// <summary>
        /// Reads the call lane at offset 21 of the case and opp fields.
        /// </summary>
        public StatValue HeroCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 21)); }
        }
        /// <summary>
        /// Reads the fold lane at offset 42, the same lane Increment writes for Fold.
        /// </summary>
        public StatValue HeroFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 42)); }
        }
        /// <summary>
        /// Reads the bet lane at offset 21 of the bet/check pair.
        /// </summary>
        public StatValue HeroBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 21), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 21)); }
        }
        /// <summary>
        /// Reads the check lane at offset 0 of the bet/check pair.
        /// </summary>
        public StatValue HeroChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 0), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 0)); }
        }

        /// <summary>
        /// Same lane reads as the Hero properties, but over the Vills fields, so only calls with
        /// isHerosStat false affect these values.
        /// </summary>
        public StatValue VillRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 0)); }
        }
        public StatValue VillCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 21)); }
        }
        /// <summary>
        /// Reads the Vills fold lane at offset 42.
        /// </summary>
        public StatValue VillFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 42)); }
        }
        public StatValue VillBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, 21, 21), (int)BitHelper.GetBits(BetCheckOppsVills, 21, 21)); }
        }
        /// <summary>
        /// Reads the Vills check lane at offset 0.
        /// </summary>
        public StatValue VillChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, 21, 0), (int)BitHelper.GetBits(BetCheckOppsVills, 21, 0)); }
        }

        /// <summary>
        /// Example: after a single Increment(true, Fold, false, true), FoldCallRaiseOppsHeros is
        /// nonzero and this returns true, even though no fold case was counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasOppsOnHerosAction()
        {
            // A nonzero long means at least one lane holds an opportunity; case fields are not
            // checked, so a set with cases but no opps counts as having none.
            return FoldCallRaiseOppsHeros != 0 || BetCheckOppsHeros != 0;
        }
        /// <summary>
        /// Vills opps only; a set that has Heros opps alone returns false here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasOppsOnVillsAction()
        {
            // Like the hero check, only the opp fields decide this, and any lane being nonzero is
            // enough.
            return BetCheckOppsVills != 0 || FoldCallRaiseOppsVills != 0;
        }

        /// <summary>
        /// The copy is a new object, so later Increment or AddData calls on it leave this set
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet Clone()
        {
            // Cloning adds this set into a fresh zeroed set, so the copy goes through the same
            // lane-by-lane merge as AddData and holds equal counts in every lane, including the
            // unused bet/check lane at offset 42.
            return new NextActionStatDataSet().AddData(this);
        }
    }

    /// <summary>
    /// A Heros-only version of NextActionStatDataSet. It keeps the same four field names, the same
    /// wire tags 1 to 4 and the same lane layout, but has no isHerosStat choice.
    /// </summary>
    [ProtoContract]
    public class NextHerosActionsStatData : global::Common.ICloneable<NextHerosActionsStatData>
    {
        /// <summary>
        /// Fold, call and raise cases at offsets 42, 21 and 0; it is paired with
        /// FoldCallRaiseOppsHeros.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCasesHeros = 0;
        [ProtoMember(2)]
        public long FoldCallRaiseOppsHeros = 0;

        /// <summary>
        /// Bet at offset 21 and check at offset 0; offset 42 is never written by Increment.
        /// </summary>
        [ProtoMember(3)]
        public long BetCheckCasesHeros = 0;
        [ProtoMember(4)]
        public long BetCheckOppsHeros = 0;

        /// <summary>
        /// Example: Increment(Raise, true, true) adds one to lane 0 of both FoldCallRaiseCasesHeros
        /// and FoldCallRaiseOppsHeros. With both flags false, nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            // Same mapping as the hero branch of NextActionStatDataSet.Increment: fold 42, call
            // 21, raise 0 in the first pair, bet 21 and check 0 in the second. Other action types
            // are ignored.
            switch (actionType)
            {
                case ActionTypes.Fold:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Call:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Raise:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Bet:
                    BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 21, 1) : BetCheckCasesHeros;
                    BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 21, 1) : BetCheckOppsHeros;
                    break;
                case ActionTypes.Check:
                    BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 0, 1) : BetCheckCasesHeros;
                    BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 0, 1) : BetCheckOppsHeros;
                    break;
            }
        }
        /// <summary>
        /// data is dereferenced without a null check, so null throws NullReferenceException. The
        /// receiver is changed in place and returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData AddData(NextHerosActionsStatData data)
        {
            // Merges lane by lane for the same reason as NextActionStatDataSet.AddData, so a carry
            // out of one counter never spills into the next lane.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 42));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 21));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 0));

            // Opps are summed lane by lane alongside the cases, keeping each pair's ratio
            // consistent after a merge.
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 42));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 21));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 0));

            // Offset 42 of the bet/check pair is merged even though Increment here never writes
            // it.
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 42));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 21));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 0));

            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 42));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 21));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 0));
            // Returning this lets Clone build and return its copy in one expression.
            return this;
        }

        /// <summary>
        /// Each Value property unpacks one lane from the case field and the same lane from the opp
        /// field; the offsets match the Increment mapping above.
        /// </summary>
        public StatValue HeroRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 0)); }
        }
        public StatValue HeroCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 21)); }
        }
        /// <summary>
        /// Reads the fold lane at offset 42.
        /// </summary>
        public StatValue HeroFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 42)); }
        }
        /// <summary>
        /// Reads the bet lane at offset 21 of the bet/check pair.
        /// </summary>
        public StatValue HeroBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 21), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 21)); }
        }
        public StatValue HeroChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 0), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 0)); }
        }

        /// <summary>
        /// Tests only the opp fields, as HasOppsOnHerosAction does, so counted cases without opps
        /// give false.
        /// </summary>
        public bool HasOpps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BetCheckOppsHeros != 0 || FoldCallRaiseOppsHeros != 0; }
        }

        /// <summary>
        /// The copy is independent of this instance, so later changes to either one do not affect
        /// the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData Clone()
        {
            // A fresh instance starts at zero in every field, so adding this set into it gives a
            // copy with equal counts.
            return new NextHerosActionsStatData().AddData(this);
        }
    }
}
