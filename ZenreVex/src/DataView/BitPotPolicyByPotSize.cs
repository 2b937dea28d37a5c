/*
 * Flags hands as big wins or losses by their absolute size in big blinds alone: more than 5 counts
 * as big in limit games, more than 20 otherwise.
 */
using System;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	public class BitPotPolicyByPotSize : IBigPotPolicy
	{
		public bool IsBigWin(ReportHandData reportHandData)
		{
			return reportHandData.AmountWon > 0 && GetIsBigPot(reportHandData);
		}

		public bool IsBigLoss(ReportHandData reportHandData)
		{
			return reportHandData.AmountWon < 0 && GetIsBigPot(reportHandData);
		}

		private bool GetIsBigPot(ReportHandData reportHandData)
		{
			var bb = Math.Abs(reportHandData.AmountWonInBb);
			if (reportHandData.IsLimit)
				return bb > 5;

			return bb > 20;
		}
	}
}
