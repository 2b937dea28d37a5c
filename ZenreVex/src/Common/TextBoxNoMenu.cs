/*
 * Exposes TextBox's protected OnKeyDown so callers can push key events in.
 */
using System.Windows.Input;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TextBoxNoMenu : TextBox
    {
        public void PushOnKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }
    }
}
