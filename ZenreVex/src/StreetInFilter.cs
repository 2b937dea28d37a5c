using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex
{
    /// <summary>
    /// One street of a filter, with its case and opportunity action rows and their hashes.
    /// </summary>
    public class StreetInFilter
    {
        public Streets Street;
        public bool IsLastStreet;
		public bool HasAction;
		public StreetDetails StreetDetails;
		public List<ActionInFilterRow> ActionsCase;
		public List<ActionInFilterRow> ActionsOpp;
		public List<string> HitActionHashes;
		public List<string> OppActionHashes;
		public bool CheckOppsIsNotRequired;
	}
}

namespace ZenreVex
{
    /// <summary>One action row of a street in a FilterCheckProxy; rows of a street are alternatives.</summary>
    public class ActionInFilterRow
    {
        public List<ActionInFilter> Actions;
        public int LastPlayersActionIndex;
    }
}
