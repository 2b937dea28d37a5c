/*
 * Builds the main statistics popup from a popup profile. The base class receives the profile's
 * popup together with the data and context, and a fixed "Profile" tab holding the profile and game
 * type switch dialog is added as a logical child. GetRootView creates the WPF view and a new view
 * model from the current Data and Context, and takes its background and tab placement from the
 * profile's popup.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;

namespace ZenreVex.DataView
{
	public class MainPopupLogical : PopupViewLogical
	{
		private StatisticsViewData _data;
		private StatisticsViewContext _context;

		public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, Model.PopupProfile popupProfile)
			: base(popupProfile.Popup, data, context)
		{
			_data = data;
			_context = context;
			AddLogicalChild(new TabItemLogical { Header = "Profile" }.Do(x => x.AddLogicalChild(new SwitchProfileDialogLogical())));
		}

		/// <summary>
		/// Reassigning Data or Context only affects views made by later GetRootView calls, because
		/// an existing view model keeps the values it was built with.
		/// </summary>
		public StatisticsViewData Data
		{
			get => _data;
			set => _data = value;
		}

		public StatisticsViewContext Context
		{
			get => _context;
			set => _context = value;
		}

		public override FrameworkElement GetRootView()
		{
			// LeftRight puts the tab strip on top, LeftTop on the left, and any other placement at
			// the bottom; content switching is never animated.
			return new MainPopupView
			{
				DataContext = new MainPopupViewModel(Data, Context),
				Background = Popup.Background.ToBrush(),
				TabsPlacement = Popup.TabsPlacement,
				TabStripPlacement = Popup.TabsPlacement == Model.PopupTabsPlacement.LeftRight ? Dock.Top : (Popup.TabsPlacement == Model.PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Bottom),
				IsContentSwitchAnimated = false
			};
		}

		/// <summary>
		/// When auto-import is running and a recognized hand includes a player whose nickname
		/// equals Data.Nickname, the visual tree is rebuilt through the dispatcher at normal
		/// priority.
		/// </summary>
		private void AutoImportWorkerOnHandsRecognized(ParseAndProcess.Hand hand)
		{
			if (Import.AutoImportWorker.IsStarted && hand.Players.Any(player => player.Nickname == Data.Nickname))
			{
				ZenreVex.Common.DispatcherHelper.Invoke(() => { ManualTreeHelper.UpdateVisualTree(this); }, DispatcherPriority.Normal);
			}
		}
	}

	/// <summary>The main popup's switch of profile and game type, bound to its view model's SwitchGametypeProfileDialog.</summary>
	public class SwitchProfileDialogLogical : FrameworkElementLogical
	{
		public override FrameworkElement GetRootView()
		{
			var view = new ZenreVex.Common.SwitchProfileGametypeDialogView();
			// The binding path is relative to the inherited DataContext, which must be a
			// MainPopupViewModel for the dialog to receive its data.
			view.SetBinding(FrameworkElement.DataContextProperty, nameof(MainPopupViewModel.SwitchGametypeProfileDialog));
			return view;
		}
	}
}
