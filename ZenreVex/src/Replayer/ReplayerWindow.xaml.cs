/*
 * Hosts the replayer view in a window that keeps the replaying view's aspect ratio during
 * resizing. The view model is taken from DataContext whenever it changes. On load, the window
 * measures the view's ratio and the window border around it, and OnRenderSizeChanged uses those
 * values to set the other dimension. Closing stops playback through the view model and disposes
 * the HUD controller if one is set.
 */
using ZenreVex.Hud;
using MaterialDalronexDesign;
using System;
using System.Windows;

namespace ZenreVex.Replayer
{
	public partial class ReplayerWindow : MaterialWindow
	{
		public ReplayerHudController HudController;

		private ReplayerViewModel viewModel;

		private double aspectRatio;

		private double heightOffset;

		private double wOffset;

		public ReplayerWindow()
		{
			InitializeComponent();
			DataContextChanged += (s, e) => viewModel = DataContext as ReplayerViewModel;
			Loaded += ReplayerWindow_Loaded;
			Closed += ReplayerWindow_Closed;
		}

		private void ProfilesComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Runs the switch only for a ReplayerProfile item that differs from the current
			// profile.
			if (ProfilesComboBox.SelectedItem is ReplayerProfile profile && viewModel.SwitchProfileCommand.CanExecute(profile))
				viewModel.SwitchProfileCommand.Execute(profile);
		}

		private void ReplayerWindow_OnClosed(object sender, EventArgs e)
		{
			viewModel?.OnReplayerClosed();
		}

		private void ReplayerWindow_Closed(object sender, EventArgs e)
		{
			OnClosed();
		}

		private void OnClosed()
		{
			viewModel.OnReplayerClosed();
			HudController?.Dispose();
		}

		private void ReplayerWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// aspectRatio stays 0 until this runs, so resizes before load are ignored.
			aspectRatio = ReplayingHandViewRoot.ActualWidth / ReplayingHandViewRoot.ActualHeight;
			heightOffset = base.ActualHeight - ReplayingHandViewRoot.ActualHeight;
			wOffset = (base.ActualWidth - ReplayingHandViewRoot.ActualWidth) / 2.0;
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			if (aspectRatio == 0.0)
			{
				return;
			}
			if (sizeInfo.WidthChanged)
			{
				// A width drag sets the height that keeps the ratio; e.g. width 816 with wOffset 8,
				// ratio 1.333 and heightOffset 40 gives height 40 + 800/1.333 = 640.
				base.Height = heightOffset + (sizeInfo.NewSize.Width - 2.0 * wOffset) / aspectRatio;
				return;
			}
			// A height drag uses the inverse formula: height 640 with the same values gives (640 -
			// 40) × 1.333 + 16 ≈ 816.
			base.Width = (sizeInfo.NewSize.Height - heightOffset) * aspectRatio + 2.0 * wOffset;
		}
	}
}
