/*
 * A concrete MenuBase subclass that adds nothing, so the abstract WPF menu base can be used
 * directly.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.PopupHudEditor{
    public class InnerMenu : MenuBase{
        public InnerMenu(){}
    }
}
