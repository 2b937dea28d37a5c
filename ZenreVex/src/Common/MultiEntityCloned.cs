/*
 * Prism composite event whose payload pairs a source entity with its clone.
 */
using Microsoft.Practices.Prism.Events;
namespace ZenreVex.Common
{
	public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>>
	{
	}
}
