/*
 * IsReg returns false for any nickname, room and game type.
 */
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, Model.GameTypeOption gameType)
        {
            return false;
        }
    }
}
