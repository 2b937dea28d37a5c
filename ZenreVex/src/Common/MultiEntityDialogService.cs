using System.Windows;
using ZenreVex.Config;
using MaterialDalronexDesign.Controls;
using ZenreVex.Database;

namespace ZenreVex.Common
{
  public partial class MultiEntityDialogService : IMultiEntityDialogService
  {
  }
}
