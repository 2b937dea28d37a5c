using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// One row in the hands grid; NetWon and EvNetWon are what the sorters below compare.
	/// </summary>
	public class HandInTabsData
	{
		/// <summary>
		/// NetWon and EvNetWon are the hero's result in the hand and that result plus the all-in EV difference.
		/// </summary>
		public HandInTabsData(Hand hand, string heroname)
		{
			Hand = hand;
			Heroname = heroname;
			var player = hand.GetPlayer(heroname);
			NetWon = player.AmountWonInHand;
			EvNetWon = player.AmountWonInHand + player.AllInEvDiff;
		}

		public Hand Hand { get; set; }
		public double NetWon { get; set; }
		public double EvNetWon { get; set; }
		public string Heroname { get; set; }
	}
}
