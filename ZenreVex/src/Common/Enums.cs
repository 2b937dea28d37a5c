namespace ZenreVex.Common
{
	public enum BorderTypes
	{
		Outer,
		All,
		Inner,
		NoBoder,
		LeftOnly,
		TopOnly,
		RightOnly,
		BottomOnly,
		OuterOnly
	}

	public enum CollapsingDirections
	{
		LeftToRight,
		RightToLeft
	}

	public enum Languages
	{
		English,
		Русский
	}
}
