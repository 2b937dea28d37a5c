/*
 * Prism composite event carrying one T payload, with no members of its own.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
namespace ZenreVex.Common
{
	public class MultiEntityDeleted<T> : CompositePresentationEvent<T>
	{
	}
}
