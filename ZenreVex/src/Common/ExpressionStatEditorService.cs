using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class ExpressionStatEditorService : IMultiEntityEditorService<ExpressionStat>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEditor(ExpressionStat entity)
        {
            var wnd = new ExpressionStatEditorWindow { DataContext = new ExpressionStatViewModel(entity) };
            wnd.SetOpenNearMouseToFitMonitor(true);
            wnd.Loaded += (s, e) => { wnd.Activate(); };
            wnd.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExpressionStat ShowEditorDialog(ExpressionStat entity)
        {
            var wnd = new ExpressionStatEditorWindow { DataContext = new ExpressionStatViewModel(entity), Topmost = true };
            wnd.SetOpenNearMouseToFitMonitor(true);
            wnd.ShowDialog();
            return wnd.IsSaved ? entity : null;
        }
    }
}
