using System;
using System.Linq;
using ZenreVex.Config;

namespace ZenreVex.Common
{
	/// <summary>
	/// Folder and file extension of each entity type, named after the type. Relative folders start
	/// with a separator, as their callers append them to a folder path.
	/// </summary>
	public static class PathsProvider
	{
		public const string BinDirectory = @"\Bin";

		public static string FilterGroupsExtension => ".filtergroup";

		public static string HudProfileExtenion => ".hudprofile";

		public static string PopupProfileExtension => ".popupprofile";

		public static string GetRelativeDir<T>() => @"\" + GetTypeName(typeof(T)) + "s";

		public static string GetAbsoluteDir<T>() => Directories.Root + GetRelativeDir<T>();

		public static string GetExtension<T>() => "." + GetTypeName(typeof(T)).ToLowerInvariant();

		public static string GetExtensionLocked<T>() => ".l" + GetTypeName(typeof(T)).ToLowerInvariant();

		private static string GetTypeName(Type type) =>
			type.IsGenericType
				? type.Name.Substring(0, type.Name.IndexOf('`')) + string.Concat(type.GetGenericArguments().Select(GetTypeName))
				: type.Name;
	}
}
