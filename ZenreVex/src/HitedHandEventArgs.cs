/*
 * Event data carrying a hand, a filter and each player's hit result, with a way to pick one
 * result.
 */
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public class HitedHandEventArgs : EventArgs
    {
		public Hand Hand;
		public Filter Filter;
		public List<PlayerHitResult> PlayersResults;

        /// <summary>
        /// Prefers the first player with Hit, then the first with Case, then the first with Opp, in
        /// list order. It returns null when none match or the list is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerHitResult GetBestResult()
		{
			PlayerHitResult result;
			result = PlayersResults.FirstOrDefault(x => x.HitCaseOpp.Hit);
			if (result != null)
				return result;

			result = PlayersResults.FirstOrDefault(x => x.HitCaseOpp.Case);
			if (result != null)
				return result;

			result = PlayersResults.FirstOrDefault(x => x.HitCaseOpp.Opp);
			if (result != null)
				return result;

			return null;
		}
    }
}
