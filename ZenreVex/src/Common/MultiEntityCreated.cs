/*
 * Prism composite event whose payload is a single value of type T.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
namespace ZenreVex.Common
{
	public class MultiEntityCreated<T> : CompositePresentationEvent<T>
	{
	}
}
