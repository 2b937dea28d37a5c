/*
 * Opens a non-modal replayer window over a list of hands, or over just the given hand. It can
 * place the window at a start point. Autoplay and HUD setup wait for the window's Loaded event,
 * and the shown window is returned.
 */
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Replayer
{
	public class ReplayerService
	{
		public static ReplayerWindow ShowReplayer(Hand hand, bool enableAutoPlay, string nicknameOnPrefferedSeat, Point? startPoint = null, List<Hand> hands = null, bool showHud = true, Model.HudProfile hudProfile = null, bool isEditorsPreview = false)
		{
			ReplayerWindow wnd = new ReplayerWindow();
			ReplayerViewModel replayerViewModel;
			// When hands is null, the list holds only the given hand.
			wnd.DataContext = replayerViewModel = new ReplayerViewModel(hands ?? new List<Hand> { hand }, hand, nicknameOnPrefferedSeat, false);

			if (startPoint != null)
			{
				wnd.Left = startPoint.Value.X;
				wnd.Top = startPoint.Value.Y;
			}

			if (enableAutoPlay)
			{
				wnd.Loaded += (s, e) =>
				{
					var vm = wnd.DataContext.Cast<ReplayerViewModel>();
					vm.CurrentHand.PlayCommand.Execute(null);
				};
			}

			if(showHud)
				wnd.Loaded += (s, e) =>
                {
                    // The native handle from WindowInteropHelper exists only once the window is
                    // created, hence this runs on Loaded. When both handlers are added, autoplay
                    // is subscribed first.
                    wnd.HudController = new ReplayerHudController(new System.Windows.Interop.WindowInteropHelper(wnd).Handle, replayerViewModel, hudProfile) { IsEditorsPreview = isEditorsPreview };
                    wnd.HudController.OnHandStarted(hand, nicknameOnPrefferedSeat);
                };

			// Show returns right away, and the Loaded handlers run afterwards.
			wnd.Show();

			return wnd;
		}
	}
}
