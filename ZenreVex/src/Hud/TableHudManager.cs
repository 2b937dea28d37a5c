using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using MaterialDalronexDesign;

namespace ZenreVex.Hud
{
    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        /// <summary>
        /// Хэндл окна с заполненным столом, используемый для определения того, должен ли вообще этот худ отображаться
        /// Для реплеера это хэндл его родительского окна
        /// </summary>
        public IntPtr TableHwnd { get; set; }
        public Rooms Room { get; set; }
        private readonly object _lockObject = new object();
        private int _lastProcessedMessageIndex;
        private long _lastGameNumberToDelayActive = -1;
        public FrameworkElement HudView;
        public Grid RootGrid;
        private readonly IRegHelper _regHelper;

        private readonly TableDynamicHandsFlow _dynamicHandsFlow;
        private bool _isOutOfStakes;
        private HudViewLogical _hudViewLogical;
        private TableHudViewManager _tableHudViewManager;
        private bool _wasDisposed;
        private HudData _prevHudData;
        /// <summary>
        /// Флаг, указывающий, что это худ для реплеера
        /// </summary>
        public bool IsReplayer;
        /// <summary>
        /// Флаг указывает, является ли Худ для данного стола уже созданным (true) или это действие будет только в будущем (false)
        /// </summary>
        public bool IsHudCreated;

        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handFromMessageProviders;

        public SessionAdvanced Log;

        public TableHudManager(IntPtr tableHwnd, Rooms room, bool isReplayer)
        {
            TableHwnd = tableHwnd;
            Room = room;
            IsReplayer = isReplayer;
            _regHelper = Workflow.Get<IRegHelper>();
            _dynamicHandsFlow = new TableDynamicHandsFlow();
            _handFromMessageProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
            Log = LogSessions.GetTableSession(tableHwnd);
        }

        /// <summary>
        /// Обрабатывает любой динамический message. Дожидается полного прихода сообщения для сдачи и из него уже создает хэнд
        /// </summary>
        /// <param name="msg">Сообщение</param>
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            if (_wasDisposed)
                return;

            Log.EnterMethod($@"TableHudManager.HandleDynamicMsg {msg.IndexString}");

            var sw = Stopwatch.StartNew();

            Hand hand = null;
            try
            {
                // GetHand or Process may throw. In that case hand stays null and only the error is
                // logged.
                hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                hand.Process(_regHelper);
            }
            catch (Exception ex)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", ex);
            }

            if (hand != null)
                HandleDynamicHand(hand);
            else
                Log.LogError("hand in null in THM.HandleDynamicMsg");

            sw.Stop();
            Log.LeaveMethod($@"TableHudManager.HandleDynamicMsg {msg.IndexString} {sw.ElapsedMilliseconds}ms");
        }

        /// <summary>
        /// Обрабатывает хэнд, полученный из динамического сообщения
        /// Вычисляет данные, затем запускает отображение в другом потоке
        /// </summary>
        /// <param name="hand">Хэнд</param>
        public void HandleDynamicHand(Hand hand)
        {
            try
            {
                // One lock serialises dynamic hands, auto-imported hands and Dispose. The
                // _wasDisposed check inside it stops work after disposal.
                lock (_lockObject)
                {
                    Log.LogMessage($@"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");

                    if (_wasDisposed)
                        return;
                    if (hand.DynamicMessage == null)
                        throw new ArgumentException(@"hand.DynamicMessage is null");

                    //проверка, что только что принятый message не старше, чем предыдущий обработанный
                    if (hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                    {
                        Log.LogWarning($"Skipping messagesSequence because older sequence has been already processed\r\nmsg.IndexOnTable={hand.DynamicMessage.IndexOnTable}\r\n_lastProcessedMessageIndex={_lastProcessedMessageIndex}\r\n{hand.DynamicMessage}");
                        return;
                    }

                    // The index is stored before the zoom, fold and sit-out checks below. A
                    // message rejected by those checks still advances the index.
                    _lastProcessedMessageIndex = hand.DynamicMessage.IndexOnTable;

                    // On zoom tables the HUD is not refreshed once the hero has folded.
                    if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                        return;

                    // Once the flow has recorded the hero's fold for the current game number,
                    // later messages of that hand are ignored.
                    if (_dynamicHandsFlow.СurrentGamenumber == hand.GameNumber && _dynamicHandsFlow.IsHerosFoldHappened)
                        return;

                    // The flow is updated before the gates below. CanShowHud reads its last hand
                    // even when this message does not reach the HUD.
                    _dynamicHandsFlow.OnDynamicHandReceived(hand);

                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction && !(hand.IsInInitialState ? hand.FirstPlayerToAct == hand.HeroPlayerByConfig : hand.IsInInitialState || hand.LastAction?.NextPlayerToAct == hand.HeroPlayerByConfig))
                        return;

                    if (hand.HeroPlayerSitOuted != null)
                        return;

                    // The first message of a new game number builds full hand-start data and
                    // creates or rebuilds the view. Later messages of the same game only update
                    // it.
                    if (hand.GameNumber != _lastGameNumberToDelayActive)
                    {
                        var hudData = hand.IsInInitialState ? HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log) : HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log);

                        hudData.TableHudManager = this;

                        if (!IsHudCreated)
                            CreateHud(hudData);
                        else
                            UpdateHudForNewHand(hudData);

                        // The game number is recorded even when CreateHud returned early, for
                        // example when out of stakes or with no window area. The next message of
                        // the same game then takes the update branch, which does nothing while
                        // IsHudCreated is false.
                        _lastGameNumberToDelayActive = hand.GameNumber;
                    }
                    else
                    {
                        var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log);

                        if (hudData != null)
                        {
                            hudData.TableHudManager = this;
                            UpdateHudForHand(hudData);
                            _lastGameNumberToDelayActive = hand.GameNumber;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogException("in TableHudManager.HandleDynamicHand", ex);
            }
        }

        /// <summary>
        /// Обрабатывает хэнд, полученный с помощью автоэкспорта в файл из покерного клиента (таблицу)
        /// </summary>
        /// <param name="hand">Хэнд</param>
        public void OnHandAutoImported(Hand hand)
        {
            Log.EnterMethod("TableHudManager.OnHandAutoImported");

            lock (_lockObject)
            {
                if (Log.Name != hand.TableName && string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
                    Log.Name = hand.TableName;

                Log.LogMessage($"Entered lock in OnHandAutoImported hand#{hand.GameNumber}");

                if (_wasDisposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log);

                if (hudData == null)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                hudData.TableHudManager = this;

                if (!IsHudCreated)
                    CreateHud(hudData);
                else
                    UpdateHudForNewHand(hudData);
            }

            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }

        /// <summary>
        /// Создает Худ по полученным данным
        /// </summary>
        /// <param name="hudData">Данные для худа</param>
        public void CreateHud(HudData hudData)
        {
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
                Log.Name = hudData.Hand.TableName;

            Log.EnterMethod($@"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            Log.IncCounter("CreateHud calls");

            //проверка на превышение допустимых ставок
            if ((LicenseProvider.TrialInfoAnswer == null || !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive) && hudData.HandSource != HandSources.Replayer)
            {
                var hand = hudData.Hand;
                var subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

                //если все заплучено и лицензия актуальна
                if (subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now)
                {
                    // Amounts are multiplied by 100 before being compared with the subscription
                    // limits. For example, a big blind of 0.5 becomes 50, so it is blocked when
                    // NlCashMaxBb is below 50. Tournaments are checked by buy-in and cash tables
                    // by big blind, split into limit and no-limit.
                    if ((hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > subscription.MaxBuyIn) || (!hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > subscription.LimCashMaxBb) || (!hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > subscription.NlCashMaxBb))
                    {
                        Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                        // The HUD is not created and IsHudCreated stays false, so each later hand
                        // runs this check again.
                        _isOutOfStakes = true;
                        Log.LeaveMethod($@"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                        return;
                    }
                }
                else if ((hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > 1300) || (!hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > 200) || (!hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > 25))
                {
                    Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                    _isOutOfStakes = true;
                    Log.LeaveMethod($@"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                    return;
                }
            }

            var area = GetWindowArea(hudData);

            if (area == null)
            {
                Log.LeaveMethod($@"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                return;
            }

            var hudSize = GetHudSize(area.Value);

            // With scaling on, the view is laid out against the base table size rather than the
            // real window size. GetHudSize uses the same choice.
            _hudViewLogical = new HudViewLogical(hudData, hudSize,
                   ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : area.Value.Size, this);

            _tableHudViewManager = new TableHudViewManager();

            // Stored so a later profile or game-type switch can rebuild data for the same hand.
            _prevHudData = hudData;
            // Blocks the calling thread until the view is built on the dispatcher, so IsHudCreated
            // becomes true only after the view exists.
            DispatcherHelper.Invoke(() => _tableHudViewManager.Create(_hudViewLogical, hudData, Log), System.Windows.Threading.DispatcherPriority.Normal).Wait();

            IsHudCreated = true;
            Log.LeaveMethod($@"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
        }

        /// <summary>
        /// Обновляет худ на новой раздаче, если это необходимо (если выключено обновление по гринулу, то обновляется только на ходе героя).
        /// </summary>
        /// <param name="hudData">Данные худа</param>
        public void UpdateHudForNewHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForNewHand calls");

            if (!IsHudCreated)
                return;

            var area = GetWindowArea(hudData);

            if (area == null)
                return;

            var hudSize = GetHudSize(area.Value);

            _hudViewLogical = new HudViewLogical(hudData, hudSize,
                ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : area.Value.Size, this);

            _prevHudData = hudData;
            DispatcherHelper.Invoke(() => _tableHudViewManager.OnNewHandReceived(_hudViewLogical, hudData, () => CanShowHud(hudData)), System.Windows.Threading.DispatcherPriority.Normal).Wait();
        }

        /// <summary>
        /// Обновляет худ для хэнда из динамического сообщения, если это необходимо (если выключено обновление по гринулу, то обновляется только на ходе героя)
        /// </summary>
        /// <param name="hudData">Данные худа</param>
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");
            if (!IsHudCreated)
                return;

            _hudViewLogical.Update(hudData);

            _prevHudData = hudData;
            DispatcherHelper.Invoke(() => _tableHudViewManager.OnHandUpdate(() => CanShowHud(hudData)), System.Windows.Threading.DispatcherPriority.Normal).Wait();
        }

        /// <summary>
        /// Decides whether the view may be shown right away. It returns false when updates are
        /// limited to hero actions, when the hand is the latest in the flow, when the hand is not
        /// dynamic, when its last action is the hero's fold, and for replayer hands.
        /// </summary>
        private bool CanShowHud(HudData hudData)
        {
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                return false;

            var lastGameNumber = _dynamicHandsFlow.GetLastHand()?.GameNumber;

            if (lastGameNumber == hudData.Hand.GameNumber || !hudData.Hand.IsDynamic || hudData.Hand.IsLastActionHerosFold())
                return false;

            return hudData.HandSource != HandSources.Replayer;
        }

        /// <summary>
        /// Возвращает провайдер нейминга по стороннему софту и типу рума для этого стола
        /// </summary>
        /// <param name="sideSoftware">Сторонний софт</param>
        /// <returns>Провайдер нейминга</returns>
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            // The dictionary is its own lock, so providers can be fetched without holding
            // _lockObject. Only one provider is created per side software.
            lock (_handFromMessageProviders)
            {
                if (!_handFromMessageProviders.ContainsKey(sideSoftware))
                {
                    var handFromMessageProvider = new HandFromMessageManager(Room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                    _handFromMessageProviders.Add(sideSoftware, handFromMessageProvider);
                }

                return _handFromMessageProviders[sideSoftware];
            }
        }

        /// <summary>
        /// Возвращает размер худа для определенной области
        /// </summary>
        /// <param name="area">Область</param>
        /// <returns>Размер для худа</returns>
        private Size GetHudSize(Rect area)
        {
            // Each side gets the configured gap. For example, with a width of 800 and HudAreaGapX
            // = 10, the HUD width is 820.
            if (ConfigHudGeneral.I.EnableHudScaling)
                return new Size((HudScaleHelper.BaseTableSize.Width) + 2 * ConfigHudGeneral.I.HudAreaGapX,
                    (HudScaleHelper.BaseTableSize.Height) + 2 * ConfigHudGeneral.I.HudAreaGapY);

            return new Size(area.Width + 2 * ConfigHudGeneral.I.HudAreaGapX, area.Height + 2 * ConfigHudGeneral.I.HudAreaGapY);
        }

        /// <summary>
        /// Возвращает область окна таблицы для данных худа. Для реплеера вычитает отступ тени окна и расширяет область вверх
        /// </summary>
        /// <param name="hudData">Данные худа</param>
        private Rect? GetWindowArea(HudData hudData)
        {
            var area = WinApiHelper.GetClientArea(hudData.TableHwnd);

            // When the window has no client area, the HUD is neither created nor updated.
            if (area == null)
            {
                var session = LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName");
                session.LogWarning(@"Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return null;
            }
            // The replayer window has a shadow margin. The area is shrunk by it and then moved up
            // by 30, matching GetTableClientArea.
            if (hudData.HandSource == HandSources.Replayer)
                area = area.Value.SubsctractMargin(MaterialWindow.ShadowMarginShift).ExtentTop(-30);
            return area;
        }

        /// <summary>
        /// Возвращает клиентскую область окна таблицы
        /// Для реплеера вычитает отступ тени окна и расширяет область вверх
        /// </summary>
        public Rect? GetTableClientArea()
        {
            var area = WinApiHelper.GetClientArea(TableHwnd);

            if (area == null)
                return null;

            return IsReplayer ? area.Value.SubsctractMargin(MaterialWindow.ShadowMarginShift).ExtentTop(-30) : area.Value;
        }

        /// <summary>
        /// Метод колбека View, который вызывается при смене профиля худа. Устанавливает новый профиль в правильный тайтл. Обновленный профиль будет заюзан при следующей раздаче
        /// </summary>
        /// <param name="gameType">Тайтл в котором изменили профиль худа</param>
        /// <param name="profileId">Новый id профиля худа</param>
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            gameType.HudProfileId = profileId;
            // Saved so the change persists. The new profile applies to the current view through
            // NotifyGameTypeChange. The profiles dialog is no longer required once a profile is
            // picked here.
            ConfigGameTypes.I.RequiresProfilesDialog = false;
            ConfigGameTypes.I.Save();
            NotifyGameTypeChange(gameType, profileId);
        }

        /// <summary>
        /// Метод колбека View, который вызывается при смене тайтла в хоткеях в попапе худа. Добавляет новый тайтл в настройки, если таковых еще нет. Обновленный профиль будет заюзан при следующей раздаче
        /// </summary>
        /// <param name="gameType">Новый тайтл</param>
        /// <param name="profileId">Id профиля худа в новом тайтле</param>
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // The new game type is inserted at the front only when no equal entry exists, so the
            // list keeps no duplicates.
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);

            ConfigGameTypes.I.Save();
            NotifyGameTypeChange(gameType, profileId);
        }

        /// <summary>
        /// Rebuilds data from the last hand shown, keeping its start or in-hand state, then
        /// overrides the game type and profile. _prevHudData is set only once a view has been
        /// created or updated.
        /// </summary>
        private void NotifyGameTypeChange(GameTypeOption gameType, int profileId)
        {
            HudData hudData = null;
            if (_prevHudData.IsInitialHandState)
                hudData = HudDataHelper.GetHudDataOnHandStart(_prevHudData.Hand, _prevHudData.HandSource, _prevHudData.PlayerOnPrefferedSeat, Log);
            else
                hudData = HudDataHelper.GetHudDataOnActionInHand(_prevHudData.Hand, _prevHudData.HandSource, _prevHudData.PlayerOnPrefferedSeat, Log);

            if (hudData != null)
            {
                hudData.GameTypeOption = gameType;
                hudData.HudProfile = MultyEntityExtensions.GetEntity<HudProfile>(profileId);
                hudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
                hudData.TableHudManager = this;

                UpdateHudForNewHand(hudData);
            }
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            lock (_lockObject)
            {
                // Set first, under the lock, so any hand waiting on the lock returns without
                // touching the view being disposed.
                _wasDisposed = true;

                if (Log != null)
                    LogSessions.RemoveSession(Log);

                // The view is disposed on the dispatcher thread when called from another thread,
                // and the call waits for it to finish.
                var result = DispatcherHelper.InvokeIfNotSTA(() => _tableHudViewManager?.Dispose(), System.Windows.Threading.DispatcherPriority.Normal);
                result?.Wait();
            }
        }
    }
}
