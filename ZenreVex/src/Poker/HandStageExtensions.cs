/*
 * Reduces a hand stage to a two-way label: Preflop stays "Preflop", and every other value,
 * including any unknown one, becomes "Postflop".
 */
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace ZenreVex.Poker
{
    public static class HandStageExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static string ToAbbr(this HandStage stage)
        {
            switch (stage)
            {
                case HandStage.Preflop:
                    return "Preflop";
                default:
                    return "Postflop";
            }
        }
    }
}
