/*
 * Shows a progress ring while an IRequireLoad loads or reloads on a background task, then swaps in
 * Content. The first OnLoaded call starts Load and subscribes to ReloadRequested, and
 * IsDelayedLoadingPerformed keeps later calls from repeating both.
 */
using Common;
using MaterialDalronexDesign;
using MaterialDalronexDesign.Controls;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ZenreVex.Common
{
	public class LoadingControl : Border
	{
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (IsDelayedLoadingPerformed)
			{
				return;
			}

			// ContinueWith runs QueueAnimation whether Load finishes or faults, and goes through
			// the dispatcher because Child must be set on the UI thread.
			Task.Factory.StartNew(RequestLoad).ContinueWith(QueueAnimation);
			IRequireLoad.ReloadRequested += Reload;
			IsDelayedLoadingPerformed = true;
		}

		private async void Reload()
		{
			// Child is set before and after the await on the calling context, and only Reload
			// itself runs on the task.
			Child = ProgressRing;
			await Task.Factory.StartNew(IRequireLoad.Reload);
			Child = Content.AnimateOpacity(200, 0, 1);
		}

		private void RequestLoad()
		{
			IRequireLoad.Load();
		}

		private DispatcherOperation QueueAnimation(Task task)
		{
			return DispatcherHelper.Invoke(() =>
			{
				Child = Content.AnimateOpacity(200, 0, 1);
			});
		}

		public bool IsDelayedLoadingPerformed { get; set; }

		public MaterialProgressRing ProgressRing { get; set; }

		public FrameworkElement Content { get; set; }

		public IRequireLoad IRequireLoad { get; set; }
	}
}
