/*
 * Shows the game-type profiles dialog before import when the configuration requires it, and
 * returns true to continue. If no dialog is required, it returns true at once. OK saves changes
 * and clears the requirement; Cancel or closing returns false.
 */
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Properties;
using MaterialDalronexDesign;

namespace ZenreVex.Import
{
	public class ImportProfilesDialogService
	{
		public static bool ShowDialogifRequired()
		{
			ConfigGameTypesViewModel viewmodel = null;

			if (ConfigGameTypes.I.RequiresProfilesDialog == false)
				return true;

			var dialog = new DialogWindow
			{
				ShowOk = true,
				ShowCancel = true,
				Message = MainWindow.ImportProfilesDialogMsg,
				Owner = Application.Current.MainWindow,
			};

			viewmodel = new ConfigGameTypesViewModel(ConfigGameTypes.I, true, null);

			dialog.Content = new ImportProfilesConfigView {DataContext = viewmodel}.PackedIntoScrollViewer(true);

			var rect = WorkingAreaProvider.GetMonitorAreaUnderMouse();
			// For example, an area 1080 pixels high caps the dialog at 712.8.
			dialog.MaxHeight = rect.Height * 0.66;

			var result = dialog.ShowDialog();
			if (result != null && result.Value)
			{
				viewmodel.SaveIfChanged();
				ConfigGameTypes.I.UpdateRequiresPopupDialog(false);

				return true;
			}

			return false;
		}
	}
}
