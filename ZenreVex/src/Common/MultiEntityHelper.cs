using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public static class MultiEntityHelper
	{
		/// <summary>
		/// The type name followed by the first number no stored entity uses yet: Filter1, Filter2...
		/// </summary>
		public static string CreateNewUniqueName<T>() where T : MultiEntity
		{
			var rep = Workflow.Get<Repository<T>>();
			string name = typeof(T).Name;
			int i = 1;
			while (rep != null && rep.ListObjects.Any(x => x.Name == name + i))
				i++;
			return name + i;
		}
	}
}
