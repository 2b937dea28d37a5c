// Stand-in for the rest of Prism 4 that this program names (Microsoft.Practices.Prism and its
// Commands and PubSubEvents namespaces), which no registry serves.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
            return collection;
        }
    }
}

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute();
        public void Execute(object parameter) => execute();
    }
}

namespace Microsoft.Practices.Prism.PubSubEvents
{
    // In Prism 4 this namespace holds the same aggregator as .Events.
    public class PubSubEvent<TPayload> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<TPayload>
    {
    }
}
