/*
 * Holds per-street hand value and board masks plus a preflop card mask as an integer.
 */
using ZenreVex.Model;

namespace ZenreVex
{
	public class HandHsMask
	{
		public HandValues FlopHandValueMask;
		public HandValues TurnHandValueMask;
		public HandValues RiverHandValueMask;
		public FlopBoard FlopBoardMask;
		public TurnBoard TurnBoardMask;
		public RiverBoard RiverBoardMask;

		public int PreflopCardsMask;

    }
}
