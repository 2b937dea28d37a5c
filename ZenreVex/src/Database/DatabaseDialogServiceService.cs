/*
 * Shows the modal database selection window and turns its outcome into a DatabaseDialogResult. The
 * view model signals success or cancel through its events. Each handler records the dialog result
 * on the window and closes it, which ends the blocking ShowDialog call. Only a recorded true
 * returns the view model's result; anything else returns null.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    using System;
    using ZenreVex.PopupHudEditor;
    using global::Common;

    public class DatabaseDialogServiceService : IDatabaseDialogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null)
        {
            var wnd = new DatabaseDialogWindow
            {
                DataContext = new DatabaseDialogViewModel(initialServerConnection, initialDatabase, allowedDatabaseTypes, allowCreateDatabse, isStartupDialog, iDatabaseFilter)
            };
            // A startup dialog is centred on the screen; any other dialog opens near the mouse
            // pointer, fitted to its monitor.
            if (isStartupDialog)
            {
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowPositionHelper.SetToOpenNearMouseToFitMonitor(wnd);
            }

            Action success = () =>
            {
                DialogService.SetDialogResult(wnd, true);
                wnd.Close();
            };

            Action canceled = () =>
            {
                DialogService.SetDialogResult(wnd, false);
                wnd.Close();
            };

            var dialogViewModel = (DatabaseDialogViewModel)wnd.DataContext;
            dialogViewModel.DialogSuccess += success;
            dialogViewModel.DialogCanceled += canceled;

            wnd.ShowDialog();

            // Closing the window without either event leaves no true result, so the caller gets
            // null.
            bool? win = DialogService.GetDialogResult(wnd);
            if (win.HasValue && win.Value)
            {
                return ((DatabaseDialogViewModel)wnd.DataContext).DialogResult;
            }

            return null;
        }
    }
}
