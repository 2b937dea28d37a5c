using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	// The 2.0 protobuf formats; subtypes are declared in ProtobufOldModel.Model.
	[ProtoContract]
	public class HudProfile
	{
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public bool IsBase;
		[ProtoMember(4)] public Popup Popup;
	}

	[ProtoContract]
	public class PopupProfile
	{
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public bool IsBase;
		[ProtoMember(4)] public Popup Popup;
	}

	[ProtoContract]
	public class PointXY
	{
		[ProtoMember(1)] public double X;
		[ProtoMember(2)] public double Y;
	}

	[ProtoContract]
	public class StatPageItem
	{
		[ProtoMember(1)] public Guid IdInPage;
		[ProtoMember(2)] public PointXY StartPointXY = new PointXY();
		[ProtoMember(3)] public double Width;
		[ProtoMember(4)] public double Height;
		[ProtoMember(5)] public DisplayOptions DisplayOptions = new DisplayOptions();
	}

	[ProtoContract]
	public class StatPageItemContainer<T> : StatPageItem
	{
		[ProtoMember(1)] public T Child;
	}

	[ProtoContract]
	public class Popup : StatPageItem
	{
		[ProtoMember(1)] public List<StatPage> StatPages = new List<StatPage>();
		[ProtoMember(2)] public bool IsVertical;
		[ProtoMember(3)] public Guid Guid = Guid.NewGuid();
		[ProtoMember(4, IsRequired = true)] public bool IsBackgroundDefault = true;
		[ProtoMember(5)] public string CustomBackground;
		[ProtoMember(6)] public bool IsSmallerTabsSize;
	}

	[ProtoContract]
	public class StatPage
	{
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public bool IsBase;
		[ProtoMember(4)] public string Title;
		[ProtoMember(5)] public List<StatPageItem> StatPageItems = new List<StatPageItem>();
	}

	[ProtoContract]
	public class Table
	{
		[ProtoMember(1)] public int RowCount;
		[ProtoMember(2)] public int ColumnCount;
		[ProtoMember(3)] public bool DisplayAsTableInHud;
		[ProtoMember(4)] public List<TableCell> Cells = new List<TableCell>();
	}

	[ProtoContract]
	public class TableCell
	{
		[ProtoMember(1)] public int Row;
		[ProtoMember(2)] public int Column;
		[ProtoMember(3)] public int RowSpan = 1;
		[ProtoMember(4)] public int ColumnSpan = 1;
		[ProtoMember(5)] public int ThemeBackgroundId;
		[ProtoMember(6)] public string Backrgound;
		[ProtoMember(7)] public int ThemeBorderBrushId;
		[ProtoMember(8)] public string BorderBrush;
		[ProtoMember(9, OverwriteList = true)] public double[] BorderThickness = new double[4];
		[ProtoMember(10)] public DisplayOptions DisplayOptions = new DisplayOptions();
		[ProtoMember(11)] public TableCellContent Content;
		[ProtoMember(12)] public int ThemeFontId;
		[ProtoMember(13)] public int OnHoverContentId;
	}

	[ProtoContract]
	public class PreflopDiagramOptions
	{
		[ProtoMember(1)] public int FilterId;
		[ProtoMember(2)] public int SizeId;
	}

	[ProtoContract]
	public class NotesContainer
	{
		[ProtoMember(1)] public Guid Id;
		[ProtoMember(2)] public string NoteGroup;
	}

	[ProtoContract]
	public class HandListOptions
	{
		[ProtoMember(1)] public int FilterId;
	}

	[ProtoContract]
	public class TableCellContent
	{
	}

	[ProtoContract]
	public class NotesIcon : TableCellContent
	{
	}

	[ProtoContract]
	public class PostflopDiagramCell : TableCellContent
	{
		[ProtoMember(1)] public int FilterId;
	}

	[ProtoContract]
	public class FilterCell : TableCellContent
	{
		[ProtoMember(1)] public int FilterId;
		[ProtoMember(2)] public List<ColorRange> ColorRanges = new List<ColorRange>();
		[ProtoMember(3)] public int ColorRangesDependancyId;
		[ProtoMember(4)] public bool DoNotShowVsHeroStatInScopes;
		[ProtoMember(5)] public bool DoNotSubstituteByVsHeroStat;
		[ProtoMember(6)] public FontOptions FontOptions = new FontOptions();
	}

	[ProtoContract]
	public class TextCellContent : TableCellContent
	{
		[ProtoMember(1)] public string Text;
		[ProtoMember(2)] public FontOptions FontOptions = new FontOptions();
	}

	[Serializable]
	[ProtoContract]
	public class ColorRange
	{
		[ProtoMember(1)] public string Color;
		[ProtoMember(2)] public Range Range = new Range();
	}

	[Serializable]
	[ProtoContract]
	public class Range
	{
		[ProtoMember(1, IsRequired = true)] public double Left;
		[ProtoMember(2, IsRequired = true)] public double Right = double.PositiveInfinity;
	}

	[Serializable]
	[ProtoContract]
	public class FontOptions
	{
		[ProtoMember(1, IsRequired = true)] public double FontSize = 14;
		[ProtoMember(2)] public string ForegroundStr = "LightGray";
		[ProtoMember(3)] public bool IsBold;
		[ProtoMember(4)] public bool IsUnderlined;
	}
}
