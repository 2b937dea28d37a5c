using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>Published with the saved object when a single-file object is saved.</summary>
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }

    /// <summary>Published (with null) when the application starts shutting down.</summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
