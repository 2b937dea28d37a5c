/*
 * Holds postflop diagram results per filter group, where each cell lists the hand ids that hit its
 * group along with their action profits, and turns those ids into grouped hand rows. Lookups scan
 * ListCellDataProxies linearly, either by FilterGroupId or by hand id. Every hand-list method
 * loads hands through HandsFromDatabaseProvider and tags each one with the group found by
 * GetGroupForHand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
	public class PostflopDiagramDataProxy
	{
		#region Public fields

		public List<PostflopDiagramCellDataProxy> ListCellDataProxies;

		public int TotalHands;

		public StatData StatData;

		#endregion

		#region Public methods

		public FilterGroup GetGroupForHand(int handId)
		{
			// SingleOrDefault throws if two cells both list the hand id, so each hand id may
			// appear in at most one cell.
			PostflopDiagramCellDataProxy cellDataProxy = ListCellDataProxies.SingleOrDefault(cellData => cellData.ListHitedHandsIds.Contains(handId));

			if (cellDataProxy != null)
				return cellDataProxy.FilterGroup;

			return null;
		}

		public IEnumerable<DataView.HandList.HandGrouped> GetAllHandsGrouped()
		{
			// GetGroupForHand is called once per loaded hand, and each call rescans every cell's
			// id list.
			return HandsFromDatabaseProvider.ToHandsFromDatabase(ListCellDataProxies.SelectMany(x => x.ListHitedHandsIds), true, true).Select(a => new DataView.HandList.HandGrouped(a, GetGroupForHand(a.IdInDatabase)));
		}

		public IEnumerable<DataView.HandList.HandGrouped> GetHandsGrouped(int maxHandsPerGroup)
		{
			// The cap applies to each cell separately, so a max of 5 over cells holding 12 and 3
			// ids loads 5 + 3 = 8 hands.
			return HandsFromDatabaseProvider.ToHandsFromDatabase(ListCellDataProxies.SelectMany(x => x.ListHitedHandsIds.Take(maxHandsPerGroup)), true, true).Select(a => new DataView.HandList.HandGrouped(a, GetGroupForHand(a.IdInDatabase)));
		}

		public IEnumerable<DataView.HandList.HandGrouped> GetHandsForGroup(int filterGroupId)
		{
			PostflopDiagramCellDataProxy cellDataProxy = ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);

			if (cellDataProxy != null)
			{
				return HandsFromDatabaseProvider.ToHandsFromDatabase(cellDataProxy.ListHitedHandsIds, true, true).Select(a => new DataView.HandList.HandGrouped(a, GetGroupForHand(a.IdInDatabase)));
			}

			// Callers get null here rather than an empty sequence when no cell has this group id.
			return null;
		}

		public List<double> GetActionProfits(int filterGroupId)
		{
			PostflopDiagramCellDataProxy cellDataProxy = ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);

			return cellDataProxy?.ActionProfitsInHands;
		}

		public PostflopDiagramCellDataProxy GetCellDataProxy(int filterGroupId)
		{
			return ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);
		}
		#endregion
	}

	public class PostflopDiagramCellDataProxy
	{
		#region Public fields

		public int FilterGroupId;

		public FilterGroup FilterGroup;

		public int HitedHandsCount;

		public List<int> ListHitedHandsIds;

		public List<double> ActionProfitsInHands;

		public double ActionProfit;
		#endregion

		#region Public properties

		/// <summary>
		/// For example, an ActionProfit of 30 over 4 hands gives 7.5. With a zero count the double
		/// division yields NaN or infinity instead of throwing.
		/// </summary>
		public double ActionProfitAverage => ActionProfit / HitedHandsCount;
		#endregion
	}
}
