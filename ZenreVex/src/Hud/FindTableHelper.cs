/*
 * Finds the native window of the table a hand was played at by searching for a window whose title
 * contains the hand's table name. It tries the room's own window class first, then wider searches.
 * IntPtr.Zero counts as not found and is returned when every search fails.
 */
using System.Runtime.CompilerServices;
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class FindTableHelper : IFindTable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr FindTable(Hand hand)
        {
            if (hand.Room == Rooms.Pacific)
            {
                // Pacific tables are searched under the room's class and then under the Qt window
                // class, both through the Pacific-specific search.
                var pacificHandle = WinApiHelper.FindTablePacific((string x) => x.Contains(hand.TableName), hand.Room.GetClassName());
                if (pacificHandle == IntPtr.Zero)
                {
                    pacificHandle = WinApiHelper.FindTablePacific((string x) => x.Contains(hand.TableName), "Qt5QWindowIcon");
                }

                // Without HUDs on converted histories, the search ends at those two classes even
                // if nothing was found.
                if (!ConfigHudGeneral.I.EnableHudBasedOnConvertedHh)
                {
                    return pacificHandle;
                }

                if (pacificHandle == IntPtr.Zero)
                {
                    pacificHandle = WinApiHelper.FindTable((string x) => x.Contains(hand.TableName));
                }

                return pacificHandle;
            }

            // For every other room, a hit under the room's own class wins outright.
            var resultHandle = WinApiHelper.FindTable((string x) => x.Contains(hand.TableName), hand.Room.GetClassName());
            if (resultHandle != IntPtr.Zero)
            {
                return resultHandle;
            }

            // Winning Poker Network falls back to any class and iPoker to the Qt class; other
            // rooms keep the zero handle here.
            if (hand.Room == Rooms.WinningPokerNetwork)
            {
                resultHandle = WinApiHelper.FindTable((string x) => x.Contains(hand.TableName));
            }

            if (hand.Room == Rooms.IPoker)
            {
                resultHandle = WinApiHelper.FindTable((string x) => x.Contains(hand.TableName), "Qt5QWindowIcon");
            }

            // A search by title alone, with no class, is the last resort and runs only when HUDs
            // on converted histories are enabled.
            return (!ConfigHudGeneral.I.EnableHudBasedOnConvertedHh || resultHandle != IntPtr.Zero)
                ? resultHandle
                : WinApiHelper.FindTable((string x) => x.Contains(hand.TableName));
        }
    }
}
