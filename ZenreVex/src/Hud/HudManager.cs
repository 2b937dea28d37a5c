/*
 * Routes three kinds of hand input to one TableHudManager per table window, keyed by the window
 * handle: dynamic messages, PartyPoker dynamic hands and auto-imported hands. Each entry point
 * takes lockObject, creates the table manager if it does not exist yet, and records the game
 * number in gamesImported. That record means the new-hand event is published, or an auto-imported
 * hand is handled, at most once per game. The real work is handed to a thread-pool task so the
 * lock is released quickly. Windows reported closed by HudBaseController have their managers
 * disposed and removed. Dragging HUD elements updates and saves the stored offsets.
 */
using ClientServerCommon;
using Common;
using static Common.Workflow;
using HudBase;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Manage HUDs for all tables
    /// </summary>
    public class HudManager
    {
        /// <summary>
        /// Used only for auto-imported hands whose TableHwnd is zero, to find their window.
        /// </summary>
        private readonly IFindTable findTable;

        /// <summary>
        /// Every read and write inside this class happens under lockObject.
        /// </summary>
        public Dictionary<IntPtr, TableHudManager> TableHudManagers = new Dictionary<IntPtr, TableHudManager>();

        /// <summary>
        /// Set to true by the first Pacific-side dynamic message and never cleared here; from then
        /// on, auto-imported Pacific hands are ignored.
        /// </summary>
        private bool isStaticLayout;

        public static bool IsPopupsDisabled;

        /// <summary>
        /// Index of the last PartyPoker hand accepted; any hand with a lower index is dropped as
        /// stale.
        /// </summary>
        private int lastMessageIndex;

        private readonly object lockObject = new object();

        private IRegHelper regHelper;

        /// <summary>
        /// Shared by all three entry points, so a game routed by one path is skipped by the others.
        /// </summary>
        private readonly HashSet<long> gamesImported = new HashSet<long>();

        public HudManager(IFindTable findTable)
        {
            this.findTable = findTable;
            regHelper = Workflow.Get<IRegHelper>();

            // Handlers are attached here, so this manager receives hand, drag and window-close
            // events from the moment it is constructed.
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, true);
            EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(menuItemView_StatPageItemMovedInHud, true);
            EventAggregator.GetEvent<HudMenuMoved>().Subscribe(point_MenuMoved, true);
            Workflow.Get<HudBaseController>().WindowClosed += OnTableClosed;
        }

        /// <summary>Dispatcher for messages received from the program or from HUD controller</summary>
        public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
        {
            // Uses msg?. because msg has not been checked for null yet at this point.
            LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
            try
            {
                // Both argument exceptions are caught by the catch below and only logged, so
                // callers never see them.
                if (msg == null)
                    throw new ArgumentNullException("msg");

                if (msg.TableHwnd == IntPtr.Zero)
                    throw new ArgumentException("msg.TableHwnd can't be zero");

                lock (lockObject)
                {
                    LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");

                    // The table manager is fetched or created before the game check, so every
                    // handle that sends a message gets a manager.
                    var tableHudManager = this.GetTableHudManager(msg.TableHwnd, msg.Room);

                    if (msg.SideSoftware.IsPacific())
                    {
                        isStaticLayout = true;
                    }

                    // Publishes the new-hand event only for the first message of a game number;
                    // later messages for the same game still reach the table manager.
                    if (!gamesImported.Contains(msg.GameNumber))
                    {
                        gamesImported.Add(msg.GameNumber);

                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(
                            new DynamicHandData(msg.GameNumber, msg.Room, msg.TableHwnd, msg.SideSoftware));
                    }

                    tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
                    
                    // The local function captures msg and tableHudManager and brackets the
                    // handling with EnterThread/LeaveThread in that table's log session.
                    void func()
                    {
                        Session session = tableHudManager.Log;

                        session.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");

                        tableHudManager.HandleDynamicMsg(msg);

                        session.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                    }

                    // The task is discarded, so the catch below covers only the synchronous part;
                    // tasks for the same table may run at the same time and finish in any order.
                    _ = Task.Factory.StartNew(func);
                }

            }
            catch (Exception exception)
            {
                LogSessions.Hud.LogException(
                    $"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}",
                    exception);
            }

            // Runs after the catch as well, so the method is always logged as left.
            LogSessions.Hud.LeaveMethod("HM.OnDynMsgRec");
        }

        /// <summary>Handle dynamic hand received from PartyPoker</summary>
        public void OnPartyPokerDynamicHandReceived(Hand hand, int msgIndex)
        {
            LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");
            try
            {
                lock (lockObject)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");

                    // Example: if lastMessageIndex is 7, index 5 is dropped and index 7 is
                    // accepted, since only a strictly lower index is rejected.
                    if (msgIndex < lastMessageIndex)
                    {
                        LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
                        return; // hand is old, it's sended later then actual hand
                    }

                    var tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!gamesImported.Contains(hand.GameNumber))
                    {
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(
                            new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));

                        gamesImported.Add(hand.GameNumber);
                    }

                    tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");

                    _ = Task.Factory.StartNew(() => tableHudManager.HandleDynamicHand(hand));

                    // Updated only for accepted hands, so a stale hand never moves the index
                    // backwards.
                    lastMessageIndex = msgIndex;
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            }
        }

        /// <summary>Dispatcher for hands automatic import messages</summary>
        public void OnHandAutoImported(Hand hand)
        {
            // Returns without logging while auto-import is not running.
            if (!AutoImportWorker.IsStarted)
                return;

            LogSessions.Hud.EnterMethod("HM.OnHandAI");
            try
            {
                // Once dynamic messages have arrived from the Pacific client, they drive that
                // room's HUD instead.
                if (hand.Room == Rooms.Pacific && isStaticLayout)
                {
                    LogSessions.Hud.LeaveMethod($"HM.OnHandAI #{hand.GameNumber}");
                    return;
                }

                lock (lockObject)
                {
                    LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");

                    // A hand is handled only if its game is new, the hero took part, and it is not
                    // a Zoom hand.
                    if (!gamesImported.Contains(hand.GameNumber) && hand.HasHero && !hand.IsZoom)
                    {
                        IntPtr tableHwnd = hand.TableHwnd == IntPtr.Zero ? findTable.FindTable(hand) : hand.TableHwnd;

                        // force change hand TableHwnd from zero to tableHwnd, in hub tables without seats for hero, like Dual Hold`em
                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;

                            var tableHudManager = GetTableHudManager(tableHwnd, hand.Room);
                            tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");

                            _ = Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
                        }
                        else
                        {
                            LogSessions.Hud.LogErrorUnqiue($"Can't find descriptor for table \"{hand.TableName}\"", null, Level.Warning);
                        }

                        // The game is recorded even when no window was found, so a later dynamic
                        // message for this game will not publish the new-hand event.
                        gamesImported.Add(hand.GameNumber);
                    }
                }
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", e, null, Level.Warning);
            }
            LogSessions.Hud.LeaveMethod("HM.OnHandAI");
        }

        /// <summary>
        /// Every caller already holds lockObject; Monitor is reentrant, so taking it again here
        /// does not block. Telemetry reports the new table count each time a manager is created.
        /// </summary>
        private TableHudManager GetTableHudManager(IntPtr tableHwnd, Rooms room)
        {
            object padLockGetTableHudManager = lockObject;
            bool lockTakenGetTableHudManager = false;

            try
            {
                System.Threading.Monitor.Enter(padLockGetTableHudManager, ref lockTakenGetTableHudManager);

                TableHudManager tableHudManager;
                if (!TableHudManagers.TryGetValue(tableHwnd, out tableHudManager))
                {
                    TableHudManagers.Add(tableHwnd, tableHudManager = new TableHudManager(tableHwnd, room, false));
                    HudTelemetry.OnTablesCountChanged(TableHudManagers.Count);
                }

                return tableHudManager;
            }
            finally
            {
                if (lockTakenGetTableHudManager)
                    System.Threading.Monitor.Exit(padLockGetTableHudManager);
            }
        }

        /// <summary>Dispatcher for table close</summary>
        public void OnTableClosed(IntPtr tableHwnd)
        {
            // Called through HudBaseController.WindowClosed, possibly on another thread, so it
            // takes the same lock as the routing methods.
            object padLockOnTableClosed = lockObject;
            bool lockTakenOnTableClosed = false;

            try
            {
                System.Threading.Monitor.Enter(padLockOnTableClosed, ref lockTakenOnTableClosed);

                var tableHudManager = TableHudManagers.GetValue(tableHwnd);

                if (tableHudManager != null)
                {
                    // Disposal runs on the thread pool outside the lock. If a message arrives for
                    // the same handle after removal, a fresh manager is created for it.
                    Task.Run(() => tableHudManager.Dispose());
                }

                // The entry is removed whether or not a manager was found; Remove on a missing key
                // does nothing.
                TableHudManagers.Remove(tableHwnd);
            }
            finally
            {
                if (lockTakenOnTableClosed)
                    System.Threading.Monitor.Exit(padLockOnTableClosed);
            }
        }

        /// <summary>
        /// Each drag of a stat item shifts the stored offset by the drag delta and saves the
        /// configuration straight away.
        /// </summary>
        private void menuItemView_StatPageItemMovedInHud(StatPageItemMovedInHudEventArgs statPageItemView)
        {
            ConfigHudDeltas.I.ShiftDelta(statPageItemView.StatPageItemViewLogical.HudDeltaParams, statPageItemView.Delta);
            ConfigHudDeltas.I.Save();
        }

        /// <summary>
        /// Does the same for the HUD menu: its offset is shifted and saved on every move.
        /// </summary>
        private void point_MenuMoved(HudMenuMovedEventArgs HudMenuLogical)
        {
            ConfigHudDeltas.I.ShiftDelta(HudMenuLogical.HudMenuLogical.HudDeltaParams, HudMenuLogical.Delta);
            ConfigHudDeltas.I.Save();
        }
    }
}
