/*
 * Ignores the window handle: every table reports hands, and each request rereads one fixed
 * PokerStars history file under TestData in the current directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class HandsOnTableProviderDebug : IHandsOnTableProvider
    {
        public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            return HandsFromFilesProvider.GetHandsFromFile(Environment.CurrentDirectory + @"\TestData\TestHandHistory\PokerStars\AutoImport\PS_NL100_EUR_SH_2013_8_3_2x7qlw_17.txt").ToList();
        }

        public bool HasHandsOnTable(IntPtr tableHwnd)
        {
            return true;
        }
    }
}
