/*
 * Keeps a replayer window's HUD in step with the hand being replayed. The constructor builds a
 * TableHudManager for the window and subscribes to the view model's CurrentHandChanged and to the
 * current hand's HandStateChanged. A new hand goes through OnHandStarted, which creates the HUD
 * the first time and refreshes it afterwards. Each non-final state step rebuilds the partial hand
 * and updates the HUD. Every handler locks _lockObject. Dispose removes both subscriptions and
 * disposes the manager.
 */
using System;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>
    /// This class is used for replayer hud
    /// The main thing it does is update the hud when the replay changes (via events)
    /// </summary>
    public class ReplayerHudController : IDisposable
    {
        private ReplayerViewModel _replayerViewModel;
        private readonly IntPtr _windowHandle; //window handle of replayer
        private readonly TableHudManager _tableHudManager;
        /// <summary>
        /// The hand view model whose HandStateChanged this controller listens to;
        /// OnHandStateChanged rejects any hand other than its Hand.
        /// </summary>
        private ReplayerHandViewModel _currentReplayerHandViewModel;

        public HudProfile HudProfile;
        public ReplayerViewModel ReplayerViewModel { get => _replayerViewModel; set => _replayerViewModel = value; }
        public IRegHelper IRegHelper;
        public IProfileForGametypeProvider ProfileForGametypeProvider;
        public IActionHitsStatRanges IActionHitsStatRanges;
        private readonly HudProfileProxyProvider _hudProfileProxyProvider;
        private readonly FilterCheckProxyProvider _filterCheckProxyProvider;
        private SessionAdvanced _sessionAdvanced;
        /// <summary>
        /// Written as TableName on every hand this controller processes.
        /// </summary>
        string Name; 

        //this is an object for locking to make sure that the hand state event is not handled
        //while other functions are in the middle of updating the hud
        public object _lockObject = new object();

        /// <summary>
        /// Copied onto each non-null HudData built here before it goes to the table HUD manager.
        /// </summary>
        public bool IsEditorsPreview;

        public ReplayerHudController(IntPtr windowHandle, ReplayerViewModel replayerViewModel, HudProfile hudProfile)
        {
            _windowHandle = windowHandle;
            _replayerViewModel = replayerViewModel;
            HudProfile = hudProfile;
            Name = "Replayer";
            // The room falls back to Rooms.Unrecognized when the view model has no current hand,
            // or that hand has no Hand.
            _tableHudManager = new TableHudManager(windowHandle, replayerViewModel.CurrentHand?.Hand?.Room ?? Rooms.Unrecognized, true);
            // Errors from this controller go to the table HUD manager's own log session.
            _sessionAdvanced = _tableHudManager.Log;

            // The first hand is started by the caller; later hands come with CurrentHandChanged.
            _currentReplayerHandViewModel = replayerViewModel.CurrentHand;
            // If there is no current hand yet, state changes stay unhooked until
            // CurrentHandChanged supplies one.
            if (_currentReplayerHandViewModel != null)
                _currentReplayerHandViewModel.HandStateChanged += OnHandStateChanged;
            replayerViewModel.CurrentHandChanged += OnReplayerHandChanged;
        }

        /// <summary>
        /// Builds HUD data for the start of a hand from its initial state, then either creates the
        /// HUD or refreshes it for the new hand. The reference player is the one named by
        /// nicknameOnPrefferedSeat, or the hero when that is null. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        public void OnHandStarted(Hand hand, string nicknameOnPrefferedSeat)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod($"ReplayerHudController.OnHandStarted, gameNumber = {hand.GameNumber}, nicknameOnPrefferedSeat={nicknameOnPrefferedSeat}");
                try
                {
                    // The table name, handle and dynamic flag below are set on the hand this call
                    // returns, not on the argument.
                    hand = HandHelper.GetHandInInitialStateProcessed(hand);

                    hand.TableName = Name; //can't test TableName for window handle - it wont be found
                    hand.TableHwnd = _windowHandle;
                    hand.IsDynamic = true;

                    var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Replayer, hand.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), _sessionAdvanced, HudProfile);

                    // When HudDataHelper returns null, a warning is logged and the HUD is left
                    // unchanged.
                    if (hudData != null)
                    {
                        hudData.IsEditorsPreview = IsEditorsPreview;
                        hudData.TableHudManager = _tableHudManager;

                        // The HUD is built once, on the first hand; later hands reuse it through
                        // UpdateHudForNewHand.
                        if (!_tableHudManager.IsHudCreated)
                        {                                
                            _tableHudManager.CreateHud(hudData);
                            
                        }
                        else
                        {                                
                            _tableHudManager.UpdateHudForNewHand(hudData);
                        }

                        _sessionAdvanced.LogInt("hudData.HudProfile.DisplayFiltersProxies.Count", hudData.HudPopupProxy.DisplayFiltersProxies != null ? hudData.HudPopupProxy.DisplayFiltersProxies.Count : 0);
                    }
                    else
                    {
                        _sessionAdvanced.LogErrorUnqiue("HudData is null", null, Level.Warning);
                    }

                }
                catch (Exception e)
                {
                    _sessionAdvanced.LogExceptionUnique("ReplayerHudController.OnHandStarted", e);
                }
                LogSessions.Replayer.LeaveMethod("ReplayerHudController.OnHandStarted");
            }
        }

        /// <summary>
        /// Updates the HUD to a point inside the current hand. The hand must be the Hand of
        /// _currentReplayerHandViewModel; otherwise it throws, and the catch below logs that. A
        /// null lastAction means the initial state; otherwise the hand is cut at lastAction's
        /// position on lastStreet.
        /// </summary>
        public void OnHandStateChanged(Hand hand, ActionInHand lastAction, Streets lastStreet, string nicknameOnPrefferedSeat = null)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod($"OnHandStateChanged, lastAction={lastAction}, lastStreet = {lastStreet}");
                try
                {
                    if (_currentReplayerHandViewModel == null)
                    {
                        throw new InvalidOperationException(
                            "OnHandStateChanged called but _currentReplayerHandViewModel is null");
                    }

                    if (_currentReplayerHandViewModel.Hand != hand)
                    {
                        throw new InvalidOperationException(
                            "OnHandStateChanged called before OnHandStarted called for the given hand");
                    }

                    // Example: if lastAction is the third entry of GetAllActions(), index 2 is
                    // passed. An action that is not in the list gives -1.
                    var curentHandState = lastAction == null
                        ? HandHelper.GetHandInInitialStateProcessed(hand)
                        : HandHelper.GetPartialHandProcessed(hand,
                            hand.GetAllActions().IndexOf(lastAction), lastStreet);

                    curentHandState.TableName = Name; //can't test TableName for window handle - it wont be found
                    curentHandState.TableHwnd = _windowHandle;
                    curentHandState.IsDynamic = true;



                    var hudData =
                        HudDataHelper.GetHudDataOnActionInHand(curentHandState, HandSources.Replayer,  curentHandState.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), _sessionAdvanced, HudProfile);

                    if (hudData != null)
                    {
                        hudData.IsEditorsPreview = IsEditorsPreview;
                        hudData.TableHudManager = _tableHudManager;
                    }

                    // UpdateHudForHand is reached even when hudData is null; the IsEditorsPreview
                    // and TableHudManager settings are applied only when it is not null.
                    _tableHudManager.UpdateHudForHand(hudData);
                }
                catch (Exception e)
                {
                    _sessionAdvanced.LogExceptionUnique("in ReplayerHudController.OnHandStateChanged", e);
                }
                LogSessions.Replayer.LeaveMethod("OnHandStateChanged");
            }
        }

        /// <summary>
        /// Handles a switch to another hand. It rewinds the hand to its first state if needed,
        /// starts the HUD for it, then moves the HandStateChanged subscription from the old view
        /// model to the new one.
        /// </summary>
        private void OnReplayerHandChanged(ReplayerHandViewModel replayerHandViewModel)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod($"OnReplayerHandChanged, .CurrentHandState.IsFirstState = {replayerHandViewModel.CurrentHandState.IsFirstState}, .Hand.GameNumber = {replayerHandViewModel.Hand.GameNumber}");
                try
                {
                    // Restart runs first so the replay sits at the first state, which is the state
                    // OnHandStarted builds the HUD from.
                    if (!replayerHandViewModel.CurrentHandState.IsFirstState)
                    {
                        replayerHandViewModel.Restart();
                    }

                    // OnHandStarted takes _lockObject again. Monitor locks are re-entrant on the
                    // same thread, so this does not block.
                    OnHandStarted(replayerHandViewModel.Hand, replayerHandViewModel.NicknameOnPrefferedSeat);

                    // Removing the old handler means state steps of the previous hand no longer
                    // drive the HUD.
                    if (_currentReplayerHandViewModel != null)
                    {
                        _currentReplayerHandViewModel.HandStateChanged -= OnHandStateChanged;
                    }

                    _currentReplayerHandViewModel = replayerHandViewModel;

                    _currentReplayerHandViewModel.HandStateChanged += OnHandStateChanged;

                }
                catch (Exception e)
                {
                    LogSessions.Replayer.LogExceptionUnique("in ReplayerHudController.OnReplayingHandChanged", e);
                }
                LogSessions.Replayer.LeaveMethod("OnReplayerHandChanged");
            }
        }

        /// <summary>
        /// Relays HandStateChanged to the public overload with the state's last action and street,
        /// for every state except the final one.
        /// </summary>
        private void OnHandStateChanged(ReplayerHandViewModel replayerHandViewModel, ReplayerHandState handState)
        {
            lock (_lockObject)
            {
                if (!handState.IsFinalState)
                {
                    OnHandStateChanged(replayerHandViewModel.Hand, handState.LastActionInHand, handState.Street, replayerHandViewModel.NicknameOnPrefferedSeat);
                }
            }
        }

        /// <summary>
        /// Detaches from the replayer view model and the current hand view model so they stop
        /// calling into this controller, then disposes the table HUD manager.
        /// </summary>
        public void Dispose()
        {
            _replayerViewModel.CurrentHandChanged -= OnReplayerHandChanged;
            if (_currentReplayerHandViewModel != null)
                _currentReplayerHandViewModel.HandStateChanged -= OnHandStateChanged;
            _tableHudManager?.Dispose();
        }

    }
}
