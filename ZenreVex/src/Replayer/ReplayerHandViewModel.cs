/*
 * Drives a step-by-step replay of one poker hand. The constructor picks a profile for the hand's
 * room, loads the table image if its file exists, builds the list of hand states and shows the
 * first one. Commands move an index through that list. Each move copies the target state onto the
 * pot, board and seats through SetHandState, then adds street-change animations, and only then
 * updates the index, so both steps can still read the state being left. A dispatcher timer repeats
 * the next-action command during auto-play and stops at the last state. Layout values are
 * recomputed from profile fractions whenever ReplayerSize is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Common;

using Gurock.SmartInspect;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

using Environment = System.Environment;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Layout, pot and board setters raise change notification. Hand, nickname, profile, table
    /// image, seats, states, index and the auto-play flag do not, so bindings to those see only the
    /// value present when they first read it.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject
    {
        private Hand _hand;

        public Hand Hand
        {
            get { return _hand; }
            set { _hand = value; }
        }

        private string _nicknameOnPrefferedSeat;

        public string NicknameOnPrefferedSeat
        {
            get { return _nicknameOnPrefferedSeat; }
            set { _nicknameOnPrefferedSeat = value; }
        }

        /// <summary>
        /// Copied from the hand in the constructor and passed to every seat view model, both when
        /// it is created and when it is arranged.
        /// </summary>
        public int TableSize;

        private ReplayerProfile _replayerProfile;

        private BitmapImage _tableImage;

        private List<ReplayerSeatViewModel> _seats;

        private Size _replayerSize;

        private Point _playingAreaVerticalOffset;

        private Point _boardCardsStartPoint;

        private Point _potStartPoint;

        private Point _potChipsStartPoint;

        private double _potFontSize;

        private double _boardCardWidth;

        private List<Card> _boardCards;

        private double _pot;

        private List<List<ReplayerChip>> _potChipHeaps;

        private double _initialPot;
        /// <summary>
        /// Position in _handStates of the state on screen. Command CanExecute checks keep it within
        /// 0..Count-1, but direct calls to the Execute methods do not check the bounds.
        /// </summary>
        private int _currentHandStateIndex;
        private double _chipWidth;
        private double _colorMarkerWidth;

        /// <summary>
        /// Raised with the new street when a forward step crosses into a later street.
        /// </summary>
        public event Action<Streets> StreetCardsAnimated;

        /// <summary>
        /// Raised with the street being left when a backward step returns to an earlier street.
        /// </summary>
        public event Action<Streets> StreetCardsBackAnimated;

        /// <summary>
        /// Starts as an empty handler so SetHandState can raise it without a null check.
        /// </summary>
        public event Action<ReplayerHandViewModel, ReplayerHandState> HandStateChanged = (a, b) => { };

        private bool _isAutoPlaying;

        /// <summary>
        /// Created on the first Play and reused afterwards, so its interval is read from the config
        /// only once.
        /// </summary>
        private DispatcherTimer _autoPlayTimer;

        /// <summary>
        ///     состояния по ходу руки
        /// </summary>
        private List<ReplayerHandState> _handStates;

        public bool IsAutoPlaying
        {
            get { return _isAutoPlaying; }
            set { _isAutoPlaying = value; }
        }

        /// <summary>
        /// Throws if the index is outside HandStates, because it indexes the list directly.
        /// </summary>
        public ReplayerHandState CurrentHandState => HandStates[CurrentHandStateIndex];

        public List<ReplayerHandState> HandStates
        {
            get { return _handStates; }
            set { _handStates = value; }
        }

        public ReplayerProfile ReplayerProfile
        {
            get
            {
                return _replayerProfile;
            }

            set
            {
                _replayerProfile = value;
            }
        }

        public BitmapImage TableImage
        {
            get
            {
                return _tableImage;
            }

            set
            {
                _tableImage = value;
            }
        }

        public List<ReplayerSeatViewModel> Seats
        {
            get
            {
                return _seats;
            }

            set
            {
                _seats = value;
            }
        }

        public Size ReplayerSize
        {
            get
            {
                return _replayerSize;
            }

            set
            {
                _replayerSize = value;

                // Layout properties are recomputed before the size notification is raised, so
                // listeners reacting to the size already see scaled positions.
                OnReplayerSizeChanged();

                RaisePropertyChanged();
            }
        }

        public Point PlayingAreaVerticalOffset
        {
            get
            {
                return _playingAreaVerticalOffset;
            }

            set
            {
                _playingAreaVerticalOffset = value;
                RaisePropertyChanged();
            }
        }

        public Point BoardCardsStartPoint
        {
            get
            {
                return _boardCardsStartPoint;
            }

            set
            {
                _boardCardsStartPoint = value;
                RaisePropertyChanged();
            }
        }

        public Point PotStartPoint
        {
            get
            {
                return _potStartPoint;
            }

            set
            {
                _potStartPoint = value;
                RaisePropertyChanged();
            }
        }

        public Point PotChipsStartPoint
        {
            get
            {
                return _potChipsStartPoint;
            }

            set
            {
                _potChipsStartPoint = value;
                RaisePropertyChanged();
            }
        }

        public double PotFontSize
        {
            get
            {
                return _potFontSize;
            }

            set
            {
                _potFontSize = value;
                RaisePropertyChanged();
            }
        }

        public double BoardCardWidth
        {
            get
            {
                return _boardCardWidth;
            }

            set
            {
                _boardCardWidth = value;
                RaisePropertyChanged();
            }
        }

        public List<Card> BoardCards
        {
            get
            {
                return _boardCards;
            }

            set
            {
                _boardCards = value;
                RaisePropertyChanged();
            }
        }

        public double Pot
        {
            get
            {
                return _pot;
            }

            set
            {
                _pot = value;
                RaisePropertyChanged();
            }
        }

        public List<List<ReplayerChip>> PotChipHeaps
        {
            get
            {
                return _potChipHeaps;
            }

            set
            {
                _potChipHeaps = value;
                RaisePropertyChanged();
            }
        }

        public double InitialPot
        {
            get
            {
                return _initialPot;
            }

            set
            {
                _initialPot = value;
                RaisePropertyChanged();
            }
        }

        public int CurrentHandStateIndex
        {
            get
            {
                return _currentHandStateIndex;
            }

            set
            {
                _currentHandStateIndex = value;
            }
        }

        public double ChipWidth
        {
            get
            {
                return _chipWidth;
            }

            set
            {
                _chipWidth = value;
                RaisePropertyChanged();
            }
        }

        public double ColorMarkerWidth
        {
            get
            {
                return _colorMarkerWidth;
            }

            set
            {
                _colorMarkerWidth = value;
                RaisePropertyChanged();
            }
        }

        private void InitializeCommand()
        {
            // With 5 states, Next is enabled for indices 0–3 and disabled at 4. Previous is
            // enabled for indices 1–4.
            NextActionCommand = new RelayCommand(OnNextActionExecute, () => CurrentHandStateIndex < HandStates.Count - 1);
            PreviousActionCommand = new RelayCommand(OnPreviousActionExecute, () => CurrentHandStateIndex > 0);
            // Play is refused while already playing or on the last state. Restart is refused while
            // playing, so the timer cannot advance the hand while it is being reset.
            PlayCommand = new RelayCommand(OnPlayExecute, () => !IsAutoPlaying && CurrentHandStateIndex < HandStates.Count - 1);
            StopCommand = new RelayCommand(() =>
            {
                IsAutoPlaying = false;
                _autoPlayTimer?.Stop();
            }, () => IsAutoPlaying);
            RestartCommand = new RelayCommand(() => this.Restart(), () => !IsAutoPlaying && CurrentHandStateIndex > 0);
        }

        public ICommand NextActionCommand
        {
            get;
            set;
        }

        public ICommand PreviousActionCommand
        {
            get;
            set;
        }

        public ICommand StopCommand
        {
            get;
            set;
        }

        public ICommand PlayCommand
        {
            get;
            set;
        }

        public ICommand RestartCommand
        {
            get;
            set;
        }

        public ICommand ScrollToTheEndCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Повторить воспроизведение руки
        /// </summary>
        public void Restart()
        {
            // Passing false skips the seat animations. The state is applied before the index is
            // reset, so SetHandState still sees the old index.
            SetHandState(HandStates[0], false);
            CurrentHandStateIndex = 0;
        }

        public void OnPlayExecute()
        {
            // A second Play while already playing does nothing. This stops Start from being called
            // again on a timer that is already running.
            if (IsAutoPlaying)
            {
                return;
            }

            IsAutoPlaying = true;
            if (_autoPlayTimer == null)
            {
                _autoPlayTimer = new DispatcherTimer();
                _autoPlayTimer.Interval = TimeSpan.FromMilliseconds(ConfigReplayer.I.AutoPlayActionIntervalMs);
                _autoPlayTimer.Tick += (a, b) =>
                {
                    // Ticks do nothing unless the flag is set, so clearing the flag alone is
                    // enough to stop any further steps.
                    if (IsAutoPlaying)
                    {
                        if (NextActionCommand.CanExecute(null))
                        {
                            NextActionCommand.Execute(null);
                        }
                        else
                        {
                            // On the last state Next is not executable. Stop clears the flag and
                            // halts the timer, and InvalidateRequerySuggested makes WPF query
                            // CanExecute again, so Play and Stop buttons update without user
                            // input.
                            StopCommand.Execute(null);
                            CommandManager.InvalidateRequerySuggested();
                        }
                    }
                };
            }

            _autoPlayTimer.Start();
        }

        public void OnNextActionExecute()
        {
            // The order matters. SetHandState and the animation step both read
            // HandStates[CurrentHandStateIndex] as the old state, so the index is raised last.
            // Example: at index 2, state 3 is applied, seats animate from state 2 to state 3, and
            // then the index becomes 3.
            ReplayerHandState handStateToSet = HandStates[CurrentHandStateIndex + 1];
            SetHandState(handStateToSet, true);
            AddAnimationsToNextState(HandStates[CurrentHandStateIndex], handStateToSet);
            CurrentHandStateIndex++;
        }

        public void OnPreviousActionExecute()
        {
            // Mirrors the next-action step. The target is applied first, backward street handling
            // runs with the old state as prevHandState, and the index is lowered last.
            ReplayerHandState handStateToSet = HandStates[CurrentHandStateIndex - 1];

            SetHandState(handStateToSet, true);
            AddAnimationsToPreviosState(HandStates[CurrentHandStateIndex], handStateToSet);

            int currentHandStateIndex = CurrentHandStateIndex;

            CurrentHandStateIndex = currentHandStateIndex - 1;
        }

        /// <summary>
        /// Устанавливает состояние стола из входящей модели состояния
        /// </summary>
        /// <param name="handState"></param>
        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // The pot is shown in big blinds or in amounts, depending on the config, and
                // rounded to 2 places.
                this.Pot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.PotInBB, 2) : Math.Round(handState.Pot, 2)).Rounded(2);
                // Pot chips are always built from InitialPot in amounts, whatever the display
                // setting. They are split into at most the profile's number of heaps and number of
                // chips per heap.
                this.PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(handState.InitialPot.Rounded(2), this.ReplayerProfile.Chips), this.ReplayerProfile.MaxChipHeapsInPot, this.ReplayerProfile.MaxChipsInHeap);

                InitialPot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.InitialPotInBB, 2) : Math.Round(handState.InitialPot, 2)).Rounded(2);

                // A new list is given to the view, so it never holds the state's own list. A null
                // board stays null.
                BoardCards = handState.BoardCards != null ? handState.BoardCards.ToList() : null;

                // The first call, made from the constructor, creates the seat view models. Later
                // calls update them in place by position, so seat i of every state must match
                // Seats[i].
                if (Seats == null)
                {
                    Seats = handState.Seats.Select(a => new ReplayerSeatViewModel(a, ReplayerProfile, TableSize, this)).ToList();
                }
                else
                {
                    for (int i = 0; i < handState.Seats.Count; i++)
                    {
                        Seats[i].SetState(handState.Seats[i]);

                        if (animated)
                        {
                            // The animation direction comes from comparing the StateIndex of the
                            // state still current with the target's. A target with a higher
                            // StateIndex animates forward, and any other target animates backward.
                            if (HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex)
                            {
                                Seats[i].AnimateStateSwitchToNext(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            }
                            else
                            {
                                Seats[i].AnimateStateSwitchToPrevious(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            }
                        }
                    }
                }

                // Listeners are told about the change only after pot, board and seats are all set.
                HandStateChanged(this, handState);
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed. In that case properties set before the
                // failure keep their new values and HandStateChanged is not raised.
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", e);
            }
        }

        /// <summary>
        /// Добавляет анимации перехода к новому состоянию
        /// </summary>
        /// <param name="prevHandState"></param>
        /// <param name="newHandState"></param>
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            if (newHandState != null)
            {
                // Bets move to the pot only when the street advances. Steps within one street
                // leave the seats as SetHandState set them.
                if (prevHandState != null && newHandState.Street > prevHandState.Street)
                {
                    Seats?.Where(x => x != null).ForEach(x =>
                    {
                        // Each seat is looked up in the state being left by nickname, not by
                        // position.
                        ReplayerSeatState seatState = prevHandState.GetSeatState(x.Nickname);

                        // The displayed bet follows the big-blind setting, but ChipsAmount always
                        // uses the plain amount, because chip stacks are built from money values.
                        x.BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? seatState.BetAmountInBB : seatState.BetAmount).Rounded(2);

                        x.ChipsAmount = seatState.BetAmount.Rounded(2);

                        // After the seat is given the bet of the state being left, its chips are
                        // animated toward the scaled pot chip point.
                        x.RaiseChipsToPotAnimated(this.PotChipsStartPoint);
                    });

                    StreetCardsAnimated?.Invoke(newHandState.Street);
                }
            }

            // This check is independent of the street test. Reaching a final state clears the pot
            // amount, the initial pot and the chip heaps.
            if (newHandState != null && newHandState.IsFinalState)
            {
                Pot = 0;
                InitialPot = 0;
                PotChipHeaps = null;
            }
        }

        /// <summary>
        /// Добавляет анимации перехода к новому состоянию
        /// </summary>
        /// <param name="prevHandState"></param>
        /// <param name="newHandState"></param>
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            if (prevHandState != null)
            {
                // Only a step back to an earlier street is handled here. Moving back within one
                // street changes nothing extra.
                if (newHandState.Street < prevHandState.Street)
                {
                    // The board is set back to the cards of the state being left, so the view
                    // still holds the later street's cards when the back event fires with that
                    // street.
                    this.BoardCards = prevHandState.BoardCards.ToList();

                    StreetCardsBackAnimated?.Invoke(prevHandState.Street);
                }
            }
        }

        /// <summary>
        /// Пересчитали размер плеера
        /// </summary>
        public void OnReplayerSizeChanged()
        {
            // Seats are arranged even when no profile is set, and null seat entries are skipped.
            Seats?.ForEach(x => x?.Arrange(ReplayerSize, ReplayerProfile, TableSize));

            if (ReplayerProfile != null)
            {
                // Profile values are fractions of the player size. Example: a card width of 0.05
                // at a width of 800 gives 40. Points are scaled on both axes, while card and chip
                // widths use the width only.
                this.BoardCardWidth = this.ReplayerProfile.BoardCardWidth * ReplayerSize.Width;
                this.BoardCardsStartPoint = this.ReplayerProfile.BoardTopLeftCorner.Scale(ReplayerSize.Width, ReplayerSize.Height);
                this.PotStartPoint = this.ReplayerProfile.PotTopLeftCorner.Scale(ReplayerSize.Width, ReplayerSize.Height);
                this.PotChipsStartPoint = this.ReplayerProfile.PotChipsStartPoint.Scale(ReplayerSize.Width, ReplayerSize.Height);
                this.ChipWidth = ReplayerSize.Width * this.ReplayerProfile.ChipWidth;
                this.ColorMarkerWidth = ReplayerSize.Width * this.ReplayerProfile.ColorMarkerWidth;
            }
        }

        public ReplayerHandViewModel()
        {
            // Commands exist on every instance, including one built without a hand, whose
            // HandStates stay null.
            InitializeCommand();
        }

        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat) : this()
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            TableSize = hand.TableSize;
            // The profile is chosen from all profiles by the hand's room.
            ReplayerProfile = ReplayerProfile.GetProfile(ReplayerProfile.All, hand.Room);
            // The image is loaded only when the file exists; otherwise TableImage stays null. The
            // path is made absolute because the Uri is built from it.
            if (System.IO.File.Exists(ReplayerProfile.TableImagePath))
                TableImage = new BitmapImage(new Uri(System.IO.Path.GetFullPath(ReplayerProfile.TableImagePath)));
            // The first state is shown without animation. Seats are null at this point, so
            // SetHandState creates them. This requires at least one state.
            HandStates = ReplayHandStatesHelper.GetStates(hand, nicknameOnPrefferedSeat);
            SetHandState(HandStates[0], false);
        }
    }
}
