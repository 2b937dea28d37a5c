using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Receives the side tools' live messages and gathers them, per table, into the sequence of
    /// the game being played there; each new message hands the grown sequence to HudManager.
    /// PartyPoker caption messages carry a whole hand history and go through
    /// DynamicHandHelperPartyCaption instead.
    /// </summary>
    public class DynamicMessagesReceiver
    {
        private readonly HudManager hudManager;
        private readonly DynamicHandHelperPartyCaption partyCaption;
        private readonly Dictionary<IntPtr, DynamicMessagesSequence> sequences = new Dictionary<IntPtr, DynamicMessagesSequence>();
        private int indexOverall;

        public DynamicMessagesReceiver(HudManager hudManager)
        {
            this.hudManager = hudManager;
            partyCaption = new DynamicHandHelperPartyCaption(HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker));
        }

        public void OnReceived(string msg, SideSoftware sideSoftware)
        {
            LogSessions.SideSoftwareMessages.LogString(sideSoftware.ToString(), msg);

            if (sideSoftware == SideSoftware.PartyCaption)
            {
                var hand = partyCaption.OnReceived(msg);
                if (hand == null)
                    return;

                lock (sequences)
                {
                    sequences.TryGetValue(hand.TableHwnd, out var previous);
                    hand.DynamicMessage = new DynamicMessagesSequence
                    {
                        SideSoftware = sideSoftware,
                        Room = Rooms.PartyPoker,
                        IndexOverall = ++indexOverall,
                        IndexOnTable = (previous?.IndexOnTable ?? 0) + 1
                    };
                    hand.DynamicMessage.Messages.Add(new DynamicHandHistoryMessageData { Type = DynamicMessageTypes.HandHistory, GameNumber = hand.GameNumber, TableHwnd = hand.TableHwnd, OriginalMessage = msg });
                    sequences[hand.TableHwnd] = hand.DynamicMessage;
                }

                hudManager.OnPartyPokerDynamicHandReceived(hand, hand.DynamicMessage.IndexOverall);
                return;
            }

            DynamicMessagesSequence sequence;
            lock (sequences)
            {
                var data = DynamicMessageParser.Parse(msg, sideSoftware);
                sequences.TryGetValue(data.TableHwnd, out var previous);

                // A message of a game whose StartHand was not received can't make a hand.
                if (data.Type != DynamicMessageTypes.StartHand && previous?.GameNumber != data.GameNumber)
                    return;

                // Each message gets a new sequence object, since earlier ones are still being
                // processed on other threads.
                sequence = new DynamicMessagesSequence
                {
                    SideSoftware = sideSoftware,
                    Room = sideSoftware.ToRoom(),
                    IndexOverall = ++indexOverall,
                    IndexOnTable = (previous?.IndexOnTable ?? 0) + 1
                };
                if (data.Type != DynamicMessageTypes.StartHand)
                    sequence.Messages.AddRange(previous.Messages);
                sequence.Messages.Add(data);
                sequences[data.TableHwnd] = sequence;
            }

            hudManager.OnDynamicMessagesReceived(sequence);
        }

        private const int WM_COPYDATA = 0x4A;

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        private HwndSource window;

        /// <summary>
        /// Opens the hidden window the side tools send their messages to with WM_COPYDATA: dwData
        /// is the SideSoftware value, the data a UTF-16 string. Must run on the UI thread.
        /// </summary>
        public void Start()
        {
            window = new HwndSource(new HwndSourceParameters("ZenreVex.DynamicMessagesReceiver") { WindowStyle = 0, ParentWindow = new IntPtr(-3) });
            window.AddHook((IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled) =>
            {
                if (message != WM_COPYDATA)
                    return IntPtr.Zero;

                var data = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
                var text = Marshal.PtrToStringUni(data.lpData, data.cbData / 2).TrimEnd('\0');
                var sideSoftware = (SideSoftware)data.dwData.ToInt32();
                // Handled in arrival order; HudManager starts the per-table work on tasks.
                try
                {
                    OnReceived(text, sideSoftware);
                }
                catch (Exception ex)
                {
                    LogSessions.Hud.LogExceptionUnique($"in DynamicMessagesReceiver.OnReceived {sideSoftware}\n{text}", ex);
                }
                handled = true;
                return new IntPtr(1);
            });
        }
    }
}
