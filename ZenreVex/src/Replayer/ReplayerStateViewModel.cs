/*
 * Holds a list of nested seat view models and a private list of board cards, with no behaviour of
 * its own.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
	public class ReplayerStateViewModel : ObservableObject
	{
		public List<ReplayerStateViewModel> Seats { get; set; }

		private List<Card> Board { get; set; }
	}
}
