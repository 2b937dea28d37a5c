/*
 * Extends ObservableCollection so CollectionChanged subscribers are kept in a private delegate
 * field. Subscribers that are WPF dispatcher objects are notified on their own dispatcher's
 * thread. Add and remove update that field with compare-and-swap loops, and OnCollectionChanged
 * reads it once and walks its invocation list.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private NotifyCollectionChangedEventHandler collectionChanged;

        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Combines onto the last delegate seen and stores the result only if the field
                // still holds that delegate. If another thread changed it first, CompareExchange
                // returns the newer delegate and the loop combines again.
                NotifyCollectionChangedEventHandler current, original, combined;
                current = collectionChanged;
                do
                {
                    original = current;
                    combined = (NotifyCollectionChangedEventHandler)System.Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref collectionChanged, combined, original);
                } while (current != original);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry loop as add, using Delegate.Remove.
                NotifyCollectionChangedEventHandler current, original, combined;
                current = collectionChanged;
                do
                {
                    original = current;
                    combined = (NotifyCollectionChangedEventHandler)System.Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref collectionChanged, combined, original);
                } while (current != original);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = collectionChanged;
            if (handler == null) return;

            var delegates = handler.GetInvocationList();
            for (var i = 0; i < delegates.Length; i++)
            {
                var synchronousHandler = (NotifyCollectionChangedEventHandler)delegates[i];
                // A handler whose Target is not a DispatcherObject, including a static method with
                // a null Target, runs at once on the calling thread.
                if (!(synchronousHandler.Target is DispatcherObject dispatcherObject))
                {
                    synchronousHandler(this, e);
                    continue;
                }

                var dispatcher = dispatcherObject.Dispatcher;

                if (dispatcher == null || dispatcher.CheckAccess())
                {
                    synchronousHandler(this, e);
                    continue;
                }

                // A handler on another dispatcher's thread is queued there asynchronously and gets
                // a Reset notification in place of e, so it learns only that the collection
                // changed, not which items.
                dispatcher.BeginInvoke(new System.Action(() => synchronousHandler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset))), DispatcherPriority.Normal);
            }
        }
    }
}
