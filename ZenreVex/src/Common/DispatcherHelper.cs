/*
 * Runs actions on the application's UI dispatcher, which is captured once from
 * Application.Current. Invoke always queues the action asynchronously, while InvokeIfNotSTA runs
 * it inline when the caller is already on the dispatcher thread.
 */
#region

using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

#endregion

namespace ZenreVex.Common
{
    public class DispatcherHelper
    {
        /// <summary>
        /// Read once when the type is initialized. It is null when no Application exists, and then
        /// Invoke returns null and IsMainThread returns false.
        /// </summary>
        public static Dispatcher Dispatcher = Application.Current?.Dispatcher;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            return Dispatcher?.BeginInvoke(priority, action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Dispatcher?.Thread != Thread.CurrentThread)
            {
                return Dispatcher?.BeginInvoke(priority, action);
            }

            action();
            // Null tells the caller that the action has already finished synchronously.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMainThread()
        {
            return Dispatcher?.Thread == Thread.CurrentThread;
        }
    }
}
