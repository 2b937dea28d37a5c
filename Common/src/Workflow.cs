using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Service locator: one instance per type, keyed by the static type it was registered as.
    /// </summary>
    public static class Workflow
    {
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static IEventAggregator EventAggregator { get; set; } = new EventAggregator();

        public static void RegisterInstance<T>(T instance)
        {
            lock (instances) instances[typeof(T)] = instance;
        }

        /// <summary>The instance registered as T, or null when there is none.</summary>
        public static T Get<T>() where T : class
        {
            lock (instances) return instances.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
        }
    }

    public class CommonModule
    {
        /// <param name="eventAggregator">null keeps the aggregator in use, with the subscriptions already made</param>
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            Workflow.EventAggregator = eventAggregator ?? Workflow.EventAggregator ?? new EventAggregator();
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogs());
        }
    }
}
