/*
 * Wraps one action line of a hand history together with the player it belongs to, and starts an
 * ActionParsedData that already carries that player's nickname. The caller places the StringReader
 * at the action word. ReadActionType then reads one word and sets the action type from it,
 * returning the same instance so that an amount can be read next from the same reader.
 */
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ActionStrokeReader
    {
        /// <summary>
        /// Mutable result for this line: ReadActionType fills Type, and the caller adds Amount
        /// afterwards.
        /// </summary>
        public ActionParsedData Action;
        public readonly PlayerParsedData Player;
        private readonly StringReader _reader;

        public StringReader Reader => _reader;

        public ActionStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            _reader = reader;
            Action = new ActionParsedData { Nickname = player.Nickname };
        }

        /// <summary>
        /// Singular and third-person verb forms map to the same type. Any other word leaves Type
        /// unset, which ReadAction checks with HasValue and then drops the line, and the reader has
        /// still moved past that word.
        /// </summary>
        public ActionStrokeReader ReadActionType()
        {
            string actionName;

            while (true)
            {
                actionName = _reader.ReadWord();

                switch (actionName)
                {
                    case "raise":
                    case "raises":
                        Action.Type = ActionTypes.Raise;
                        return this;
                    case "call":
                    case "calls":
                        Action.Type = ActionTypes.Call;
                        return this;
                    case "fold":
                    case "folds":
                        Action.Type = ActionTypes.Fold;
                        return this;
                    case "bet":
                    case "bets":
                        Action.Type = ActionTypes.Bet;
                        return this;
                    case "check":
                    case "checks":
                        Action.Type = ActionTypes.Check;
                        return this;
                }

                break;
            }

            return this;
        }
    }
}
