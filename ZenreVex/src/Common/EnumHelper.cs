using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
	public static class EnumHelper
	{
		public static IEnumerable<T> GetValues<T>() => Enum.GetValues(typeof(T)).Cast<T>();
	}
}
