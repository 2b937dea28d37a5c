/*
 * Derives a small blind from a big blind: a few stakes map to fixed values, and any other big
 * blind gives half of itself.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class SmallBlindHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLimitSmallBlind(double bigBlind, Rooms room)
        {
            // These stakes have a small blind that is not half the big blind; for example, 5 gives
            // 2 rather than 2.5.
            if (bigBlind.IsAlmostEqual(15))
                return 10;

            if (bigBlind.IsAlmostEqual(5))
                return 2;

            if (bigBlind.IsAlmostEqual(3))
                return 1;

            if (bigBlind.IsAlmostEqual(0.05))
                return 0.02;

            if (bigBlind.IsAlmostEqual(0.25))
                return 0.1;

            // Any other value is halved, for example 0.5 gives 0.25; room does not affect the
            // result.
            return bigBlind / 2;
        }
    }
}
