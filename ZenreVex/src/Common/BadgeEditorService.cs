using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class BadgeEditorService : IMultiEntityEditorService<Badge>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEditor(Badge entity)
        {
            var wnd = CreateWindow(entity);
            wnd.SetOpenNearMouseToFitMonitor(true);
            wnd.Loaded += (s, e) => { wnd.Activate(); };
            wnd.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Badge ShowEditorDialog(Badge entity)
        {
            var wnd = CreateWindow(entity);
            wnd.Topmost = true;
            wnd.SetOpenNearMouseToFitMonitor(true);
            wnd.ShowDialog();
            return wnd.IsSaved ? entity : null;
        }

        private static BadgeEditorWindow CreateWindow(Badge entity)
        {
            // A badge made by the factory has none of these parts yet; BadgeViewModel reads them all.
            entity.StatisticalExpression ??= new StatisticalExpression();
            entity.Border ??= new BorderOptions();
            entity.FontOptions ??= FontOptions.Default;
            return new BadgeEditorWindow { DataContext = new BadgeViewModel(entity) };
        }
    }
}
