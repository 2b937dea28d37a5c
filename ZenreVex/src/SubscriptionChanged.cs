using System.Runtime.CompilerServices;

namespace ZenreVex
{
	public class SubscriptionChanged : Microsoft.Practices.Prism.Events.CompositePresentationEvent<object>
	{
	}
}
