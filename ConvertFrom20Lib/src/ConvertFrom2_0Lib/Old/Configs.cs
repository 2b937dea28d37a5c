using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>A 2.0 config that turns into its current counterpart.</summary>
	public interface IOldConvert<TNew>
	{
		TNew Convert();
	}

	[ProtoContract]
	public class ConfigBetSizing : IOldConvert<ZenreVex.Config.ConfigBetSizing>
	{
		[ProtoMember(1)] public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

		public ZenreVex.Config.ConfigBetSizing Convert() => new ZenreVex.Config.ConfigBetSizing { BetSizingOptions = BetSizingOptions };
	}

	[Serializable]
	public class ConfigBoardGroups : IOldConvert<ZenreVex.Config.ConfigBoardGroups>
	{
		public List<int> FlopGroups = new List<int>();
		public List<int> TurnGroups = new List<int>();
		public List<int> RiverGroups = new List<int>();

		public ZenreVex.Config.ConfigBoardGroups Convert() => new ZenreVex.Config.ConfigBoardGroups { FlopGroups = FlopGroups, TurnGroups = TurnGroups, RiverGroups = RiverGroups };
	}

	[Serializable]
	public class ConfigPostflopDiagramGroups : IOldConvert<ZenreVex.Config.ConfigPostflopDiagram>
	{
		public List<int> FlopGroups = new List<int>();
		public List<int> TurnGroups = new List<int>();
		public List<int> RiverGroups = new List<int>();

		public ZenreVex.Config.ConfigPostflopDiagram Convert() => new ZenreVex.Config.ConfigPostflopDiagram { FlopGroups = FlopGroups, TurnGroups = TurnGroups, RiverGroups = RiverGroups };
	}

	[Serializable]
	public class ConfigColorMarkers : IOldConvert<ZenreVex.Config.ConfigColorMarkers>
	{
		public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

		public ZenreVex.Config.ConfigColorMarkers Convert() => new ZenreVex.Config.ConfigColorMarkers { ColorMarkers = ColorMarkers.Select(new ColorMarkersConverter().ConvertColorMarker).ToList() };
	}
}
