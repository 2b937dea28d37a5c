/*
 * Extends PlayerInHand with the last street acted on, card knowledge and per-street action stamps.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex
{
    public class PlayerInHandAnalyzed : PlayerInHand
    {
		public Streets LastActionStreet;
		public bool KnownCards;
		public Dictionary<Streets, string> ActionStamps;
		public int PreflopCardsNmb;
	}
}
