/*
 * Flags tournament hands as big wins or losses: the result's sign picks the side, and a pot counts
 * as big beyond 20 big blinds or beyond 30% of the starting stack.
 */
using System;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	public class BigPotPolicyTournaments : IBigPotPolicy
	{
		public bool IsBigWin(ReportHandData reportHandData)
		{
			return reportHandData.AmountWon > 0 && this.GetIsBigPot(reportHandData);
		}

		public bool IsBigLoss(ReportHandData reportHandData)
		{
			return reportHandData.AmountWon < 0 && this.GetIsBigPot(reportHandData);
		}

		private bool GetIsBigPot(ReportHandData reportHandData)
		{
			if (Math.Abs(reportHandData.AmountWonInBb) > 20)
			{
				return true;
			}
			// For example, winning 600 from a 1500 stack gives a share of 0.4, which is a big pot
			// even under 20 big blinds.
			var stackShare = (double)reportHandData.AmountWon / (double)reportHandData.InitialStackSize;
			if (stackShare > 0.3)
			{
				return true;
			}
			return stackShare < -0.3;
		}
	}
}
