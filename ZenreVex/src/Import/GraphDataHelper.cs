/*
 * Declares a class in the import namespace whose only constructor is empty.
 */
namespace ZenreVex.Import
{
	using System.Runtime.CompilerServices;
	using Common;

	public class GraphDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GraphDataHelper()
		{
		}
	}
}
