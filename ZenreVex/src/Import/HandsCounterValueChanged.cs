/*
 * Declares a Prism composite event whose payload gives a counter filter's id, a player and that
 * player's new hand count, for publishers and subscribers to exchange.
 */
namespace ZenreVex.Import
{
	using System.Runtime.CompilerServices;
	using Common;
	using Model;
	using Microsoft.Practices.Prism.Events;
	using Poker;

	public class HandsCounterValueChanged : CompositePresentationEvent<HandsCounterValueChangedArgs> { }

	public class HandsCounterValueChangedArgs
	{
		public int CounterFilterId;
		public NicknameRoom Player;
		public int NewHandsCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandsCounterValueChangedArgs()
		{
		}
	}
}
