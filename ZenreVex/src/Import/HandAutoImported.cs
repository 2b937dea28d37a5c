/*
 * Prism event type that carries a Hand as its payload.
 */
using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class HandAutoImported : CompositePresentationEvent<Hand>
	{
	}
}
