/*
 * Opens a filter editor window in one of two ways. ShowEditor shows it modelessly and returns at
 * once, while ShowEditorDialog blocks until the window closes and returns the view model's
 * DialogResult. Both bind a FilterEditorViewModel as DataContext.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class FilterEditorSevice : IMultiEntityEditorService<Filter>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEditor(Filter entity)
        {
            FilterEditorViewModel viewModel = new FilterEditorViewModel(entity);

            var wnd = new FilterEditorWindow()
            {
                DataContext = viewModel,
            };

            wnd.SetOpenNearMouseToFitMonitor(true);

            // Activates the modeless window once it has loaded.
            wnd.Loaded += (s, e) => { wnd.Activate(); };

            wnd.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter ShowEditorDialog(Filter filterToEdit)
        {
            FilterEditorViewModel viewModel = new FilterEditorViewModel(filterToEdit)
            {
                IsInDialogMode = true
            };

            var wnd = new FilterEditorWindow()
            {
                DataContext = viewModel,
                Topmost = true,
            };

            wnd.SetOpenNearMouseToFitMonitor(true);

            // Closing on DialogSuccess ends ShowDialog, so DialogResult is read only after the
            // view model has finished.
            viewModel.DialogSuccess += wnd.Close;
            wnd.ShowDialog();
            return viewModel.DialogResult;
        }
    }
}
