/*
 * Exports hands to a user-chosen folder while a progress window is open. ExportWithDialog asks for
 * a directory, shows the window and awaits ExportAsync, which runs Export on a worker task. Export
 * creates the folder and has HandsSaveService write the hands, returning the saved count. Closing
 * the window cancels the shared CancellationTokenSource field, and a message then reports the
 * count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.Properties;
using Common;

namespace ZenreVex.Database
{
    public class ExportHandsHelper
    {
        CancellationTokenSource cancellationTokenSource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ExportWithDialog(IEnumerable<int> handsIds)
        {	
	        // Converts the ids to hands, then delegates to the hands overload.
	        await ExportWithDialog(HandsFromDatabaseProvider.ToHandsFromDatabase(handsIds, false, false));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ExportWithDialog(IEnumerable<Hand> hands)
        {
	        var dir = Workflow.Get<IFileDialogs>().ChooseDirectory();
	        // A null directory returns without exporting or showing anything.
	        if (dir == null)
	        {
		        return;
	        }

	        // Any exception, including one rethrown by Export, is swallowed by the outer catch, so
	        // the success message is skipped and no dialog reports the failure.
	        try
	        {
		        var win = WindowPositionHelper.SetOpenInCenterMouse(new ExportProgressWindow());
		        win.Show();
		        cancellationTokenSource = new CancellationTokenSource();
		        win.Closed += Win_Closed;
		        int result;
		        try
		        {
			        result = await ExportAsync(hands, dir, cancellationTokenSource.Token);
		        }
		        finally
		        {
			        // Unsubscribing before Close keeps the window's Closed handler from calling
			        // Cancel on the now-disposed source.
			        cancellationTokenSource?.Dispose();
			        win.Closed -= Win_Closed;
			        win.Close();
		        }

		        Workflow.Get<IMessageDialogService>().ShowOkDialog($"{result} {ZenreVex.Properties.Poker.HandsExported}!");
	        }
	        catch (Exception)
	        {
	        }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Win_Closed(object sender, EventArgs e)
        {
	        cancellationTokenSource?.Cancel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> ExportAsync(IEnumerable<Hand> hands, string dir, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() => Export(hands, dir, cancellationToken));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Export(IEnumerable<Hand> hands, string directory, CancellationToken cancellationToken)
        {
            try
            {
				DirectoryHelper.CreateIfNotExists(directory);
	            return Workflow.Get<HandsSaveService>().SaveHands(hands, directory, cancellationToken);
            }
            catch (Exception ex)
            {
                // Logs the failure as a warning, then rethrows so the caller sees it.
                LogSessions.Main.LogExceptionUnique("in ExportHandsHelper.Export", ex, null, Level.Warning);

                throw;
            }
        }
    }
}
