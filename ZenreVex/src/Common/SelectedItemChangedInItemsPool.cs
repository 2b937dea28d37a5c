/*
 * Prism composite event with a single T payload and no extra members.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
namespace ZenreVex.Common
{
	public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T>
	{
	}
}
