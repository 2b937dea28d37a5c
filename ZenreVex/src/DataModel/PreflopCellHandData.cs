/*
 * Defines the protobuf-serialized preflop diagram data. PreflopCellHandCountData packs a hand
 * count and a raise flag into a single short. PreflopCellHandData packs several per-hand
 * attributes into one int beside the hand id and profit. PreflopDiagramData groups hand ids into
 * cells keyed by the cell number of the pocket cards. AddHand is the step that keeps a cell's
 * HandsCount and the diagram's TotalHands in step with the id lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	#region PreflopCellHandCountData

	[ProtoContract()]
	public class PreflopCellHandCountData
	{
		[ProtoMember(1)]
		public byte CellNmb;
		[ProtoMember(2)]
		public short HandsCountMask;

		#region Public properties
		/// <summary>
		/// The unsigned cast makes the shift read only the top bit of the 16-bit value, so the sign
		/// does not spread into the result.
		/// </summary>
		public bool StoresRaiseCount => ((ushort) HandsCountMask >> 15) > 0;
		public int HandsCount => ((int) HandsCountMask).GetBits(15, 0); 
		#endregion
		#region Public methods

		public void IncrementHandsCount()
		{
			// Only the low 15 bits are rewritten, so the raise flag in the top bit survives the
			// increment.
			HandsCountMask = (short) ((int) HandsCountMask).SetBits(HandsCount + 1, 15, 0);
		}

		#endregion
	} 
	#endregion

	#region PreflopCellHandData

	[ProtoContract()]
	public struct PreflopCellHandData
	{
		[ProtoMember(1)]
		public int CellDataMask;
		[ProtoMember(2)]
		public int HandId;
		[ProtoMember(3)]
		public float ActionProfit;

		#region Public properties

		/// <summary>
		/// The getters read back the layout that the constructor's push order builds. The date is
		/// in the lowest 14 bits, vsHero is at bit 14, the cell number takes 8 bits from bit 15,
		/// the raise flag is at bit 23, and bet sizing starts at bit 24.
		/// </summary>
		public byte CellNmb => (byte)CellDataMask.GetBits(8, 15);
		public bool StoresRaisedHand => CellDataMask.GetBits(1, 23) > 0;
		public bool IsVsHero => CellDataMask.GetBits(1, 14) > 0;
		public ushort DatePlayed => (ushort) CellDataMask.GetBits(14, 0);
		public byte BetSizingId => (byte) CellDataMask.GetBits(5, 24);

		#endregion
		#region Constructor

		public PreflopCellHandData(int cellNmb, int handId, bool vsHero, int datePlayed, bool IsRaise, int betSizinId, double actionProfit)
		{

			// Each PushBits call appends its value below the earlier ones. This makes the first
			// value, bet sizing, the highest field and the last value, the date, the lowest.
			CellDataMask = betSizinId
				.PushBits(IsRaise ? 1 : 0, 1)
				.PushBits(cellNmb, 8)
				.PushBits(vsHero ? 1 : 0, 1)
				.PushBits(datePlayed, 14);
			HandId = handId;
			// The profit is stored as a float, so it keeps less precision than the double that was
			// passed in.
			ActionProfit = (float) actionProfit;
		}

		#endregion
	} 
	#endregion

	#region PreflopDiagramData

	[ProtoContract]
	public class PreflopDiagramCellData
	{
		#region Private fields

		private int nCellNmb;
		private int nHandsCount;
		private List<int> listAvailableHandsId;
		#endregion

		#region Public properties
		[ProtoMember(1)]
		public int CellNmb
		{
			get { return nCellNmb; }
			set { nCellNmb = value; }
		}

		[ProtoMember(2)]
		public int HandsCount
		{
			get { return nHandsCount; }
			set { nHandsCount = value; }
		}

		[ProtoMember(3)]
		public List<int> ListAvailableHandsId
		{
			get { return listAvailableHandsId; }
			set { listAvailableHandsId = value; }
		}

		#endregion
	}

	[ProtoContract]
	public class PreflopDiagramData
	{
		#region Private fields

		private List<PreflopDiagramCellData> listCellData;
		private int totalHands;
		#endregion

		#region Public properties

		[ProtoMember(1)]
		public List<PreflopDiagramCellData> ListCellData
		{
			get { return listCellData; }
			set { listCellData = value; }
		}

		[ProtoMember(2)]
		public int TotalHands
		{
			get { return totalHands; }
			set { totalHands = value; }
		}

		#endregion

		#region Public methods
		public bool IsEmpty()
		{
			return TotalHands == 0;
		}

		public void AddHand(PocketCards cards, int handId, bool insert)
		{
			int cellNmb = cards.GetPreflopCellNmb();

			// ListCellData must already be non-null. SingleOrDefault also requires that no two
			// cells share a cell number.
			PreflopDiagramCellData cellData = ListCellData.SingleOrDefault(d => d.CellNmb == cellNmb);

			if (cellData == null)
			{
				cellData = new PreflopDiagramCellData() {CellNmb = cellNmb, ListAvailableHandsId = new List<int>()};
				ListCellData.Add(cellData);
			}

			// Duplicates are checked only within this hand's own cell.
			if (cellData.ListAvailableHandsId.Contains(handId))
			{
				global::Common.Logger.Main.LogError("trying to add duplicate hand into PreflopDiagramData");
				throw new DuplicateWaitObjectException();
			}
			// With insert set, the hand goes to the front of the list, ahead of the ids added
			// earlier.
			if (insert)
			{
				cellData.ListAvailableHandsId.Insert(0, handId);
			}
			else
			{ 
				cellData.ListAvailableHandsId.Add(handId);
			}
			// Both counters move by one per accepted hand. IsEmpty depends on TotalHands being
			// updated here.
			cellData.HandsCount++;

			TotalHands++;
		}
		#endregion
	} 
	#endregion
}
