/*
 * Filters tournaments by buy-in, starting stack in big blinds, bounty, room, table size and field
 * size, with the settings saved through protobuf. Hits rejects a TournamentInfo at the first
 * failed criterion. HitsAllHands reports whether the settings still match the constructor
 * defaults, so filtering can be skipped, and Equals compares all six fields.
 */
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.Poker;
using System;

namespace ZenreVex.DataView
{
	[ProtoBuf.ProtoContract]
	public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
	{
		[ProtoBuf.ProtoMember(1)]
		public Range BuyIn;
		[ProtoBuf.ProtoMember(2)]
		public Range InitialStacksizeInBb;
		[ProtoBuf.ProtoMember(3)]
		public bool HasBounty;
		[ProtoBuf.ProtoMember(4)]
		public Rooms? Room;
		[ProtoBuf.ProtoMember(5)]
		public Range TableSize;
		[ProtoBuf.ProtoMember(6)]
		public Range TotalPlayers;

		/// <summary>
		/// These defaults are what HitsAllHands treats as unrestricted; HasBounty false and a null
		/// Room accept every tournament.
		/// </summary>
		public TournamentInfoFilter()
		{
			BuyIn = Range.ZeroToInf;
			InitialStacksizeInBb = Range.ZeroToInf;
			TableSize = new Range(2, 10);
			TotalPlayers = Range.ZeroToInf;
		}

		public bool HitsAllHands()
		{
			// Unrestricted means ranges cover their whole domain: all buy-ins, stacks and field
			// sizes, and table sizes 2 to 10.
			if (BuyIn.Overlaps(Range.ZeroToInf) &&
				InitialStacksizeInBb.Overlaps(Range.ZeroToInf) &&
				!HasBounty &&
				!Room.HasValue &&
				TableSize.Overlaps(new Range(2, 10)) &&
				TotalPlayers.Overlaps(Range.ZeroToInf))
				return true;

			return false;
		}

		public bool Hits(TournamentInfo info)
		{
			// A tournament with no known buy-in passes only when the buy-in range is unrestricted.
			if (!(info.BuyIn.HasValue ? BuyIn.Contains(info.BuyIn.Value) : BuyIn.Overlaps(Range.ZeroToInf)) ||
				!InitialStacksizeInBb.Contains(info.InitialStacksizeInBb) ||
				HasBounty && !info.HasBounty)
				return false;

			// A null Room accepts any room.
			if (Room.HasValue && info.Room != Room.Value)
				return false;

			if (!TableSize.Contains(info.TableSize))
				return false;

			if (!TotalPlayers.Contains(info.TotalPlayers))
				return false;

			return true;
		}

		/// <summary>
		/// Throws when other is null, because other's fields are read without a check.
		/// </summary>
		public bool Equals(TournamentInfoFilter other)
			=>
			BuyIn.Equals(other.BuyIn) &&
			InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) &&
			HasBounty == other.HasBounty &&
			Room == other.Room &&
			TableSize.Equals(other.TableSize) &&
			TotalPlayers.Equals(other.TotalPlayers);
	}
}
