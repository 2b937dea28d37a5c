/*
 * Maps a poker room to its table-title helper. Pacific, iPoker, Winamax, WPN and Microgaming share
 * single instances built once in the static constructor. PokerStars gets a new
 * RemoteTitleHelperPSSingle on every call, and any other room throws NotSupportedException.
 */
using ZenreVex.Database;
using ZenreVex.Common;
using System;
using Gurock.SmartInspect;
using ZenreVex.Properties;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>Factory for creation TableTitleData</summary>
    public class TableTitleDataHelperFactory
    {
        /// <summary>Get table title parser for specified room</summary>
        /// <param name="room">Poker room</param>
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            switch (room)
            {
                case Rooms.Pacific:
                    return tableTitlePac;

                case Rooms.IPoker:
                    return tableTitleIPoker;

                case Rooms.Winamax:
                    return tableTitleWinamax;

                case Rooms.WinningPokerNetwork:
                    return tableTitleWpn;

                case Rooms.PokerStars:
                    // Unlike the other rooms, this returns a separate instance on every call, so
                    // it holds no shared state between callers.
                    return new RemoteTitleHelperPSSingle();
                    
                case Rooms.Microgaming:
                    return tableTitleMpn;
                    
                default:
                    // Callers must only pass the six rooms listed above; any other value throws
                    // here.
                    throw new NotSupportedException();
            }
        }

        private static readonly TableTitleDataHelperPAC tableTitlePac;
        private static readonly TableTitleParserIPoker tableTitleIPoker;
        private static readonly TableTitleDataParserWinamax tableTitleWinamax;
        private static readonly TableTitleDataHelperWPN tableTitleWpn;
        private static readonly TableTitleDataHelperMPN tableTitleMpn;

        /// <summary>
        /// The runtime runs this before the first call to GeTableTitleDataHelper, so the cached
        /// fields are never null when returned; the instances are then shared by all callers and
        /// threads.
        /// </summary>
        static TableTitleDataHelperFactory()
        {
            tableTitlePac = new TableTitleDataHelperPAC();

            tableTitleIPoker = new TableTitleParserIPoker();

            tableTitleWinamax = new TableTitleDataParserWinamax();
            tableTitleWpn = new TableTitleDataHelperWPN();
            tableTitleMpn = new TableTitleDataHelperMPN();
        }
    }
}
