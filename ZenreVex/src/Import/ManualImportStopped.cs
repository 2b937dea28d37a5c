/*
 * Prism event type with an object payload.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class ManualImportStopped : CompositePresentationEvent<object>
	{
	}
}
