/*
 * Classifies WPF Key values for keyboard handling. It tells whether a key produces text, turns
 * letter and digit keys into characters, and detects arrow keys.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common {
    public static class KeyExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsText(this Key key) {
            // Punctuation OEM keys, the numpad operator keys and DeadCharProcessed count as text
            // and are checked before the ranges below.
            switch (key) {
                case Key.Add:
                case Key.Oem7:
                case Key.DeadCharProcessed:
                case Key.Oem1:
                case Key.Oem102: case Key.Oem2: case Key.OemCloseBrackets: case Key.OemComma: case Key.OemMinus:
                case Key.OemOpenBrackets: case Key.OemPeriod: case Key.OemPlus:
                case Key.Decimal:
                case Key.Divide:
                case Key.Subtract:
                case Key.Multiply:
                    return true;
            }
            // These checks rely on the Key enum values for A–Z, D0–D9 and NumPad0–NumPad9 each
            // being contiguous.
            if ((Key.A <= key && key <= Key.Z) ||
                (Key.D0 <= key && key <= Key.D9) ||
                (Key.NumPad0 <= key && key <= Key.NumPad9)) {
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static char ToChar(this Key key) {
            // Gives '\0' for any key outside A–Z and D0–D9, including numpad digits and
            // punctuation that IsText accepts; letters are always lowercase, for example Key.C
            // gives 'a' + 2 = 'c'.
            char c = '\0';
            if (Key.A <= key && key <= Key.Z) {
                c = (char)('a' + (key - Key.A));
            } else if (Key.D0 <= key && key <= Key.D9) {
                c = (char)('0' + (key - Key.D0));
            }
            return c;
        }
        // KeyDown has repeat(continuous) event
        // it is not good to redraw whole screen
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsArrow(this Key key) {
            switch (key) {
                case Key.Right: case Key.Left: case Key.Up: case Key.Down: return true;
            }
            return false;
        }
    } // class
}
