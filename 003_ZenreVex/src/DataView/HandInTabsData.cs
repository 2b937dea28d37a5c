using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// One row in the hands grid; NetWon and EvNetWon are what the sorters below compare.
	/// </summary>
	public class HandInTabsData
	{
		public Hand Hand { get; set; }
		public double NetWon { get; set; }
		public double EvNetWon { get; set; }
		public string Heroname { get; set; }
	}
}
