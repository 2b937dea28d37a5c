/*
 * Opens a non-modal test window for a filter near the mouse and starts the first hand search right
 * after showing it. Once the window closes, it triggers a logged garbage collection.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor {
	public class TestFilterSevice {
		#region Public methods

		public static void ShowTest(Filter filter) {
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			TestFilterViewModel viewModel = new TestFilterViewModel(filter);
			Window window = new TestFilterWindow {DataContext = viewModel};
			window = WindowPositionHelper.SetToOpenNearMouseToFitMonitor(window, 0, 0);

			// Height is set after positioning, so the positioning helper does not see the final
			// height.
			window.Height = 700;
			window.Show();
			viewModel.FindMoreHandsCommand.Execute(null);

			window.Closed += (sender, args) => GCHelper.CollectAndLog();
		}

		#endregion
	}
}
