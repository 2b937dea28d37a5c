/*
 * A per-player outcome: the nickname, a HitCaseOpp value and a list of filter group numbers.
 */
using ZenreVex.DataModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public class PlayerHitResult
    {
		public string Nickname;
		public HitCaseOpp HitCaseOpp;
		public List<int> ListFilterGroups;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerHitResult()
        {
        }
    }
}
