using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>The 2.0 display filters of a page item or cell; new instances are neutral.</summary>
	[ProtoContract]
	public class DisplayOptions
	{
		private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

		[ProtoMember(1)] public Range PlayersRange = new Range { Left = 2, Right = 10 };
		[ProtoMember(2)] public Range BBRange = new Range();
		[ProtoMember(3)] public Range StacksizeInMRange = new Range();
		[ProtoMember(4)] public Range EffStacksizeInMRange = new Range();
		[ProtoMember(5)] public Range StacksizeInBBRange = new Range();
		[ProtoMember(6)] public Range EffStacksizeInBBRange = new Range();
		[ProtoMember(7)] public Range HandsRange = new Range();
		[ProtoMember(8, IsRequired = true)] public Positions EstimatedPosition = AllPositions;
		[ProtoMember(9, IsRequired = true)] public Positions EstimatedPositionOfHero = AllPositions;
		[ProtoMember(10)] public bool InPositionToHero;
		[ProtoMember(11)] public bool OutOfPositionToHero;
		[ProtoMember(12)] public bool IsReg;
		[ProtoMember(13)] public bool IsFish;
		[ProtoMember(14)] public List<int> FiltersToHit = new List<int>();
		[ProtoMember(15, IsRequired = true)] public bool ShowOnPreflop = true;
		[ProtoMember(16, IsRequired = true)] public bool ShowOnFlop = true;
		[ProtoMember(17, IsRequired = true)] public bool ShowOnTurn = true;
		[ProtoMember(18, IsRequired = true)] public bool ShowOnRiver = true;
		[ProtoMember(19)] public Range HerosStacksizeInBBRange = new Range();
		[ProtoMember(20)] public Range HerosStacksizeInMRange = new Range();
		[ProtoMember(21)] public bool IsInPositionToHeroPreflop;
		[ProtoMember(22)] public bool IsOutOfPositionToHeroPreflop;
		[ProtoMember(23)] public List<int> ExcludingFilters = new List<int>();
		[ProtoMember(24)] public Range PlayersLeftRange = new Range { Left = 2, Right = 10 };
		[ProtoMember(25)] public bool IsZoom;
		[ProtoMember(26)] public bool IsPacific;
		[ProtoMember(27)] public Range Ante = new Range();
		[ProtoMember(28)] public Range EffStackVsHeroInBB = new Range();
		[ProtoMember(29)] public Range EffStackVsHeroInM = new Range();
		[ProtoMember(30)] public Range Chipsum = new Range();
		[ProtoMember(31)] public bool IsNotPacific;
		[ProtoMember(32)] public bool IsIncludingFiltersOR;
		[ProtoMember(33, IsRequired = true)] public bool IsExcludingFiltersOR = true;
	}
}
