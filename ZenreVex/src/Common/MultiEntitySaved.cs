/*
 * Prism composite event whose payload must be MultiEntity or derive from it.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
	public class MultiEntitySaved<T> : CompositePresentationEvent<T> where T: MultiEntity
	{
	}
}
