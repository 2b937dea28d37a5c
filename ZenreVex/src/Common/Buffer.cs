namespace ZenreVex.Common
{
	/// <summary>
	/// The program's own copy-paste buffer: holds the last object copied.
	/// </summary>
	public static class Buffer
	{
		private static object data;

		public static void SetData<T>(T value) => data = value;

		public static T GetData<T>() => data is T value ? value : default(T);

		public static bool HasData<T>() => data is T;
	}
}
