/*
 * Drives the hand replayer by keeping a list of hands, an index into it and a
 * ReplayerHandViewModel for the shown hand. Every hand change goes through the CurrentHand setter,
 * which raises CurrentHandChanged, rebuilds the title and logs the hand history. The commands step
 * through the list, switch the replayer profile for the hand's room, or load a hand history pasted
 * into a dialog. The card-visibility toggles and profile switches are saved to config, and then
 * the hand view model is rebuilt so the new setting takes effect.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ZenreVex.Replayer
{
	public class ReplayerViewModel : ObservableObject
	{
		public List<Hand> Hands;

		private readonly string PreferedNickname;

		public int CurrentHandIndex;

		private List<ReplayerProfile> availableProfiles;

		private RectViewModel bounds;

		private ReplayerHandViewModel currentHand;

		private bool showHerosCards;

		private bool showOpponentsCards;

		private string title;

		private ReplayerProfile currentReplayerProfile;

		private RelayCommand<ReplayerProfile> switchProfileCommand;

		private ICommand showNextHandCommand;

		private ICommand showPreviousHandCommand;

		/// <summary>
		/// Starts with an empty delegate, so the setter can raise it without a null check.
		/// </summary>
		public event Action<ReplayerHandViewModel> CurrentHandChanged = delegate { };

		public ReplayerViewModel(List<Hand> hands, Hand hand, string preferedNickname, bool play)
		{
			Hands = hands;
			PreferedNickname = preferedNickname;
			// If hand is not in hands, the index is -1: the previous-hand command is disabled and
			// next shows Hands[0].
			CurrentHandIndex = hands.IndexOf(hand);
			// Assigned to the fields rather than the properties, so the save and rebuild in the
			// setters don't run here.
			showHerosCards = ConfigReplayer.I.ShowHerosCards;
			showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;
			AvailableProfiles = ReplayerProfile.All;
			CurrentReplayerProfile = ReplayerProfile.GetProfile(AvailableProfiles, hand.Room);
			CreateCommands();
			// Set through the property so CurrentHandChanged fires and Title is built for the
			// first hand too.
			CurrentHand = new ReplayerHandViewModel(hand, preferedNickname);
			if (play)
				CurrentHand.PlayCommand.Execute(null);
		}

		public List<ReplayerProfile> AvailableProfiles
		{
			get
			{
				return availableProfiles;
			}
			set
			{
				availableProfiles = value;
			}
		}

		public RectViewModel Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
				RaisePropertyChanged("Bounds");
			}
		}

		public ReplayerHandViewModel CurrentHand
		{
			get
			{
				return currentHand;
			}
			set
			{
				// Compares references; assigning the same instance again stores it and returns
				// with no event, title change or log.
				bool changed = currentHand != value;
				currentHand = value;
				if (!changed)
				{
					return;
				}
				CurrentHandChanged(value);
				// The title shows the blinds, the table name and the date. An empty or whitespace
				// table name drops the " - name" segment.
				Title = string.Format("{0}/{1}{2} - {3}",
					DoubleExtensions.RoundDeviation(value.Hand.SBAmount),
					DoubleExtensions.RoundDeviation(value.Hand.BBAmount),
					string.IsNullOrWhiteSpace(value.Hand.TableName) ? null : " - " + value.Hand.TableName,
					value.Hand.DatePlayed);
				RaisePropertyChanged("CurrentHand");
				LogSessions.Replayer.LogMessage("CurrentHand changed. CurrentHand=\n" + ((CurrentHand != null && CurrentHand.Hand != null) ? CurrentHand.Hand.HH : null));
				if (currentHand == null)
				{
					LogSessions.Replayer.LogError("CurrentHand becomes null");
				}
			}
		}

		public bool ShowHerosCards
		{
			get
			{
				return showHerosCards;
			}
			set
			{
				if (showHerosCards == value)
				{
					return;
				}
				showHerosCards = value;
				// Saved before the rebuild in SaveActiveCard, so the rebuilt hand sees the new
				// value.
				ConfigReplayer.I.ShowHerosCards = value;
				ConfigReplayer.I.Save();
				SaveActiveCard();
				RaisePropertyChanged("ShowHerosCards");
			}
		}

		public bool ShowOpponentsCards
		{
			get
			{
				return showOpponentsCards;
			}
			set
			{
				if (showOpponentsCards == value)
				{
					return;
				}
				showOpponentsCards = value;
				ConfigReplayer.I.ShowOpponentsCards = value;
				ConfigReplayer.I.Save();
				SaveActiveCard();
				RaisePropertyChanged("ShowOpponentsCards");
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
				RaisePropertyChanged("Title");
			}
		}

		public ReplayerProfile CurrentReplayerProfile
		{
			get
			{
				return currentReplayerProfile;
			}
			set
			{
				// Raises no change notification.
				currentReplayerProfile = value;
			}
		}

		public void OnReplayerClosed()
		{
			if (CurrentHand == null)
			{
				return;
			}
			// Stops playback only when the hand's StopCommand allows it.
			if (CurrentHand.StopCommand.CanExecute(null))
			{
				CurrentHand.StopCommand.Execute(null);
			}
		}

		private void CreateCommands()
		{
			// The CanExecute checks read Hands and CurrentHandIndex each time they are asked, so
			// they follow later changes to either.
			ShowNextHandCommand = new RelayCommand(ShowNextHand, CanSwitchHand);
			ShowPreviousHandCommand = new RelayCommand(ShowPreviousHand, CanShowPreviousHand);
			SwitchProfileCommand = new RelayCommand<ReplayerProfile>(SwitchProfile, CanSwitchProfile);
		}

		public RelayCommand<ReplayerProfile> SwitchProfileCommand
		{
			get
			{
				return switchProfileCommand;
			}
			set
			{
				switchProfileCommand = value;
			}
		}

		public ICommand ShowNextHandCommand
		{
			get
			{
				return showNextHandCommand;
			}
			set
			{
				showNextHandCommand = value;
			}
		}

		public ICommand ShowPreviousHandCommand
		{
			get
			{
				return showPreviousHandCommand;
			}
			set
			{
				showPreviousHandCommand = value;
			}
		}

		/// <summary>
		/// A new command instance is returned on every read.
		/// </summary>
		public ICommand SetHandCommand => new RelayCommand(SetHand);

		private void SetHand()
		{
			HandHistoryDialogViewModel handHistoryDialogViewModel = new HandHistoryDialogViewModel
			{
				HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory
			};
			// The dialog opens with the last previewed history.
			string HH = new DialogService().ShowDialog<string>(handHistoryDialogViewModel, new OkCancelDialogView(new HandHistoryDialogView()), null);
			// A cancelled dialog gives null and keeps the stored preview history; a blank one is
			// written back, which clears it.
			if (HH == null)
				return;
			if (string.IsNullOrWhiteSpace(HH))
			{
				ConfigPopupHudEditor.I.PreviewedHandHistory = HH;
				ConfigPopupHudEditor.I.Save();
				return;
			}
			LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + HH);
			// If parsing gives null, the shown hand and the stored preview history are left as
			// they were.
			ZenreVex.ParseAndProcess.Hand hand = ZenreVex.ParseAndProcess.Hand.FromHandHistory(HH, null, null, null, false);
			if (hand == null)
			{
				return;
			}
			// A custom hand is not part of the list, so Hands is cleared and both navigation
			// commands report they can't run.
			Hands = null;
			CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname);
			// Stored only after a successful parse, so the next dialog opens with it.
			ConfigPopupHudEditor.I.PreviewedHandHistory = HH;
			ConfigPopupHudEditor.I.Save();
		}

		private void ShowPreviousHand()
		{
			LogSessions.UserActions.LogMessage("Replayer: Show previous hand");
			// CanShowPreviousHand requires an index above 0, so this stays at 0 or more.
			CurrentHandIndex--;
			CurrentHand = new ReplayerHandViewModel(Hands[CurrentHandIndex], PreferedNickname);
		}

		private void ShowNextHand()
		{
			LogSessions.UserActions.LogMessage("Replayer: Show next hand");
			// With 5 hands, CanSwitchHand allows this only up to index 3, which moves to 4, the
			// last.
			CurrentHandIndex++;
			CurrentHand = new ReplayerHandViewModel(Hands[CurrentHandIndex], PreferedNickname);
		}

		private void SwitchProfile(ReplayerProfile profile)
		{
			if (CurrentReplayerProfile == profile)
			{
				return;
			}
			LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);
			CurrentReplayerProfile = profile;
			// Remembers the chosen profile's RootDir for this hand's room in config.
			ConfigReplayer.I.ReplayersForRooms.AddOrSet(CurrentHand.Hand.Room, profile.RootDir);
			ConfigReplayer.I.Save();
			// The same Hand is wrapped again so that the view is rebuilt under the new profile.
			CurrentHand = new ReplayerHandViewModel(CurrentHand.Hand, PreferedNickname);
		}

		private void SaveActiveCard()
		{
			if (CurrentHand == null)
			{
				return;
			}
			// Read before the rebuild, because the new view model replaces the one holding the
			// current step.
			int currentHandStateIndex = CurrentHand.CurrentHandStateIndex;
			if (CurrentHand.IsAutoPlaying)
			{
				CurrentHand.StopCommand.Execute(null);
			}
			// The rebuilt view model wraps the same Hand and is then moved back to the saved step.
			CurrentHand = new ReplayerHandViewModel(CurrentHand.Hand, PreferedNickname);
			CurrentHand.SetHandState(CurrentHand.HandStates[currentHandStateIndex], false);
			CurrentHand.OnReplayerSizeChanged();
		}

		private bool CanSwitchHand()
		{
			// With 3 hands, this is true at index 0 and 1 only.
			return Hands != null && CurrentHandIndex < Hands.Count - 1;
		}

		private bool CanShowPreviousHand()
		{
			return Hands != null && CurrentHandIndex > 0;
		}

		private bool CanSwitchProfile(ReplayerProfile profile)
		{
			return profile != CurrentReplayerProfile;
		}
	}
}
