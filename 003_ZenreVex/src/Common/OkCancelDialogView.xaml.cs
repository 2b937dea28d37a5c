using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Ok cancel dialog view interaction logic
    /// </summary>
    public class OkCancelDialogView : DialogView
    {

    }
}
