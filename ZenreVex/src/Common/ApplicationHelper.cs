/*
 * Runs a one-time application shutdown: closes all windows, shows a ShutDownWindow when the
 * PsdCache changed after auto import, publishes ApplicationClosing, stops the bundled database
 * server if active, then disposes the GCNotifier and shuts down the WPF application. ShutDown is
 * the entry point and hands teardown to ShutDownExecute.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Config;
using ZenreVex.Database;

namespace ZenreVex.Common
{
	public class ApplicationHelper
	{
		/// <summary>
		/// Set by the first ShutDown call and never cleared here, so any later call only logs a
		/// warning and returns.
		/// </summary>
		public static bool IsShuttingDown;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShutDown()
		{
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");

			if ( IsShuttingDown )
			{
				LogSessions.Main.LogWarning("Trying to shutdown when IsShuttingDown == true");
				LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
				return;
			}

			IsShuttingDown = true;

			LogSessions.Main.LogMessage("Shutting down. IsMainThread = " + DispatcherHelper.IsMainThread());

#pragma warning disable 4014
			// Warning 4014 is suppressed because neither this call nor the task started below is
			// awaited.
			DispatcherHelper.InvokeIfNotSTA(() =>
			                                {
				                                CloseAllWindows();
				                                if ( Workflow.Get<PsdCache>() is PsdCache cache && cache.HasChangedAfterAutoImport() )
					                                new ShutDownWindow().Show();
			                                });

			// On the main thread, teardown moves to a background task so that thread is not held
			// while the server stops; elsewhere it runs inline.
			if ( DispatcherHelper.IsMainThread() )
				Task.Factory.StartNew(ShutDownExecute);
			else
				ShutDownExecute();
#pragma warning restore 4014

			LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShutDownExecute()
		{
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");
			try
			{
				Workflow.EventAggregator?.GetEvent<ApplicationClosing>().Publish(null);
				if ( PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database) )
				{
					LogSessions.Database.LogMessage("Stopping bundled server");
					PgBundledServerHelper.StopServer(ConfigDbServer.I.DataDirectory, LogSessions.Database);
					LogSessions.Database.LogMessage("BundledServerStopped");
				}
			}
			catch ( Exception exc )
			{
				// Errors are only logged, so the finally block still ends the application.
				LogSessions.HandleException(exc);
			}
			finally
			{
				// Runs even when stopping the server failed.
				DispatcherHelper.InvokeIfNotSTA(() =>
				                                {
					                                Workflow.Get<GCNotifier>()?.Dispose();
					                                Application.Current.Shutdown();
				                                });
				LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDownExecute");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CloseAllWindows()
		{
			// Walks backwards because Close removes the window from the collection, which would
			// shift indices in a forward loop.
			for ( int i = Application.Current.Windows.Count - 1; i >= 0; i-- )
			{
				// A window that throws while closing is skipped so the rest still close.
				try
				{
					Application.Current.Windows[i]?.Close();
				}
				catch ( Exception )
				{
				}
			}
		}
	}
}
