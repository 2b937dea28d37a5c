/*
 * Prism event type carrying an int payload.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class InitialAutoImportIterationCompleted : CompositePresentationEvent<int>
	{
	}
}
