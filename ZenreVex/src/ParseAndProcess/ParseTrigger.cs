/*
 * Fires once. Check evaluates the condition on each call until it first returns true, then runs
 * the callback and returns true. Every later call returns false without evaluating the condition
 * again.
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    public class ParseTrigger : IParseTrigger
    {
        private readonly Func<bool> check;
        private readonly Action onTriggered;
        private bool triggered;

        public ParseTrigger(Func<bool> check, Action onTriggered)
        {
            this.check = check;
            this.onTriggered = onTriggered;
        }

        public bool Check()
        {
            if (triggered)
                return false;
            if (check())
            {
                triggered = true;
            }
            else
                return false;
            onTriggered();
            return true;
        }
    }
}
