/*
 * Matches characters fed in one at a time and runs Action once, the first time they complete
 * TriggerString. After that, OnReaded returns false. The caller sets up the public fields. In the
 * initial state the character is compared with FirstChar, not with TriggerString[0].
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    public class StringReaderTrigger
    {
        public int StateLength;
        public string TriggerString;
        public char FirstChar;
        public bool _isInInitialState;
        public Action Action;
        private bool triggered;

        public bool OnReaded(char c)
        {
            if (_isInInitialState)
            {
                if (FirstChar == c)
                {
                    if (triggered)
                        return false;
                    if (TriggerString.Length == 1)
                    {
                        triggered = true;
                        _isInInitialState = false;
                        Action();
                        return true;
                    }
                    StateLength++;
                    _isInInitialState = false;
                }
                return false;
            }
            if (triggered)
                return false;
            // StateLength counts the characters matched so far. For "ab", 'a' in the initial state
            // sets it to 1, then 'b' makes it 2, which equals the length and fires.
            if (TriggerString[StateLength] == c)
            {
                StateLength++;
                if (StateLength == TriggerString.Length)
                {
                    triggered = true;
                    Action();
                    return true;
                }
                _isInInitialState = false;
                return false;
            }
            // After a mismatch the count restarts at zero, but the initial state is not
            // re-entered, so the next character is compared with TriggerString[0].
            StateLength = 0;
            return false;
        }

        /// <summary>
        /// Resets only the match count. triggered and the initial-state flag keep their values, so
        /// a trigger that has fired stays fired.
        /// </summary>
        public void ClearState()
        {
            StateLength = 0;
        }
    }
}
