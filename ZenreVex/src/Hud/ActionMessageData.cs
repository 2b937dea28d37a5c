/*
 * Carries one parsed player action from a dynamic message: the game and table it belongs to, the
 * acting nickname, the action kind and its amount.
 */
using System;
using ZenreVex.Poker;
using Common;


namespace ZenreVex.Hud
{
    public class ActionMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public string Nickname;
        public ActionTypes ActionType;

        /// <summary>
        /// Stays 0 for folds and checks, because the parser sets it only for other action kinds.
        /// </summary>
        public double BetAmount;

        public override string ToString()
        {
            return $"{GameNumber};{TableHwnd};{Nickname} {ActionType} {BetAmount}";
        }
    }
}
