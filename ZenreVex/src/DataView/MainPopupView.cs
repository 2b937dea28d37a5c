using MaterialDalronexDesign;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>The main popup's tab control; TabsPlacement is the popup's setting the tab strip placement was taken from.</summary>
    public class MainPopupView : MaterialTabControl
    {
        public PopupTabsPlacement TabsPlacement { get; set; }
    }
}
