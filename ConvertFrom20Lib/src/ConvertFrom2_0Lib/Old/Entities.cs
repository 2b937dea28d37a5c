using System;
using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
	[ProtoContract]
	public class FilterGroup
	{
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public string Description;
		[ProtoMember(4)] public bool IsBase;
		[ProtoMember(5)] public int FilterId;
		[ProtoMember(6)] public string Abbreviation;
		[ProtoMember(7)] public string Color;
		[ProtoMember(8)] public bool IsWeak;
	}

	/// <summary>A 2.0 filter; streets and hand strength kept the layout the current filter still uses.</summary>
	[ProtoContract]
	public class Filter
	{
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public string Description;
		[ProtoMember(4)] public bool IsBase;
		[ProtoMember(5)] public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();
		[ProtoMember(6)] public List<int> GroupsIds = new List<int>();
		[ProtoMember(7)] public HandStrengthFilter HandStregth;
		[ProtoMember(8)] public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
		[ProtoMember(9)] public List<int> BoardGroupsIds = new List<int>();
		[ProtoMember(10)] public bool BuildSecondDiagram;
		[ProtoMember(11)] public bool IsStreetsOR;
	}

	/// <summary>A colour theme of 2.0 (Config\Colors\*.color, XML); cells refer to it by Id.</summary>
	[Serializable]
	public class ThemeColor
	{
		public int Id;
		public string Name;
		public string Color;
	}

	/// <summary>A font theme of 2.0 (Config\Fonts\*.font, XML); cells refer to it by ThemeFontId.</summary>
	[Serializable]
	public class ThemeFont
	{
		public int Id;
		public string Name;
		public FontOptions FontOptions = new FontOptions();
	}

	[Serializable]
	public class ColorMarker
	{
		public Guid Id = Guid.NewGuid();
		public string Color;
		public string Description;
		public bool IsReg;
	}

	[Serializable]
	public class Player
	{
		public string Nickname;
		public Rooms Room;
	}

	[Serializable]
	public class PlayerColorMarker
	{
		public Player Player;
		public ColorMarker ColorMarker;
	}
}
