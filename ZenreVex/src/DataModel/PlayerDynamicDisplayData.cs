/*
 * Holds one player's per-hand state: street, fold flags, preflop raise and call flags, heads-up on
 * the flop, effective stacks and the set of display filter ids hit. Equals compares two snapshots
 * field by field, with exact checks for flags and counts, set comparison for the hit ids and a
 * tolerance for stacks. Player is not part of the comparison. Log writes every non-set field by
 * reflection and then lists the hit filters by name.
 */
using System;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// PLayer related data OnDealAction
    /// </summary>
    public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
    {
        public NicknameRoom Player;

        public Streets CurrentStreet;
        public int PlayersLeftCount;
        public bool IsFolded;
        public bool IsHeroFolded;
        public bool OpenRaisedPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Did3betPreflop;
        public bool Called3betPreflop;
        public bool IsHeadsUpOnFlop;

        /// <summary>
        /// Player hits any of this filters
        /// </summary>
        public System.Collections.Generic.HashSet<int> HitedDisplayFiltersIds;

        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;

        /// <summary>
        /// Returns false at the first field that differs. The other instance and both
        /// HitedDisplayFiltersIds sets must be non-null, since they are dereferenced directly.
        /// </summary>
        public bool Equals(PlayerDynamicDisplayData other)
        {
            if (CurrentStreet != other.CurrentStreet)
                return false;
            if (PlayersLeftCount != other.PlayersLeftCount)
                return false;
            if (IsFolded != other.IsFolded)
                return false;
            if (IsHeroFolded != other.IsHeroFolded)
                return false;
            if (OpenRaisedPreflop != other.OpenRaisedPreflop)
                return false;
            if (CalledOpenRaisePreflop != other.CalledOpenRaisePreflop)
                return false;
            if (Did3betPreflop != other.Did3betPreflop)
                return false;
            if (Called3betPreflop != other.Called3betPreflop)
                return false;
            if (IsHeadsUpOnFlop != other.IsHeadsUpOnFlop)
                return false;
            // The counts are checked first, then containment in both directions. For {1,2} against
            // {2,1}, the counts match and each set contains the other's items, so order doesn't
            // matter.
            if (HitedDisplayFiltersIds.Count != other.HitedDisplayFiltersIds.Count)
                return false;
            if (HitedDisplayFiltersIds.All(x => other.HitedDisplayFiltersIds.Contains(x)) == false)
                return false;
            if (other.HitedDisplayFiltersIds.All(x => HitedDisplayFiltersIds.Contains(x)) == false)
                return false;
            // The nullable stack values are compared through IsAlmostEqual rather than ==, so
            // small rounding differences between snapshots are tolerated.
            if (!EffStackOnFirstActionInBB.IsAlmostEqual(other.EffStackOnFirstActionInBB))
                return false;
            if (!EffStackOnFirstActionInM.IsAlmostEqual(other.EffStackOnFirstActionInM))
                return false;
            if (!EffStackOnFirstActionAmongVpipedInBB.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInBB))
                return false;
            if (!EffStackOnFirstActionAmongVpipedInM.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInM))
                return false;

            return true;
        }

        public void Log(InspectorViewerContext context)
        {
            context.StartGroup(Player.Nickname);

            // Reflection picks up every public field, so a newly added field is logged without
            // code changes. Fields of type HashSet<int> are excluded here and written separately
            // below.
            var fields = typeof (PlayerDynamicDisplayData).GetFields();
            foreach (var field in fields.Where(field => field.FieldType != typeof (System.Collections.Generic.HashSet<int>)))
                context.AppendKeyValue(field.Name, field.GetValue(this));

            if (HitedDisplayFiltersIds.Count == 0)
                context.AppendLine("HitedDisplayFiltersIds is empty");
            else
            {
                // Each id is shown as a filter name looked up with GetEntity<Filter>, not as a raw
                // number.
                context.StartGroup("HitedDisplayFiltersIds");
                HitedDisplayFiltersIds.ForEach(x =>
                {
                    context.AppendLine(x.GetEntity<Filter>().Name);
                });
            }
        }

    }
}
