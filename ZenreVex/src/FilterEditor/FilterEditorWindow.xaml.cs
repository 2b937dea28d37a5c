/*
 * Code-behind that lets a splitter drag resize the filters tree and saves the tree's width when
 * the drag ends. It also maps Ctrl+Z and Ctrl+Y to undo and redo on the selected filter.
 */
using System;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.FilterEditor;

/// <summary>
/// Interaction logic for FilterEditorWindow.xaml
/// </summary>
public partial class FilterEditorWindow
{
    private const double FILTERS_TREE_MIN_WIDTH = 325d;

    public FilterEditorWindow()
    {
        InitializeComponent();
        // The saved width becomes the cap, but never below 325.
        FiltersTreeView.MaxWidth = Math.Max(FILTERS_TREE_MIN_WIDTH, ConfigFilterEditorWindow.I.FiltersTreeWidth);
    }

    private void OnResizeForFiltersTree(object sender, DragDeltaEventArgs e)
    {
        // The cap moves with the drag but never drops below 325: for example, a cap of 400 dragged
        // by -100 gives 325.
        FiltersTreeView.MaxWidth = Math.Max(FILTERS_TREE_MIN_WIDTH, FiltersTreeView.MaxWidth + e.HorizontalChange);

        // An auto-sized (NaN) width is left alone, so only the cap moves. An explicit width shifts
        // by the drag and is clamped between 325 and the cap.
        if (!double.IsNaN(FiltersTreeView.Width))
            FiltersTreeView.Width = Math.Max(FILTERS_TREE_MIN_WIDTH, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange));
    }

    private void OnResizeForFiltersTreeIsCompleted(object sender, DragCompletedEventArgs e)
    {
        ConfigFilterEditorWindow.I.FiltersTreeWidth = FiltersTreeView.Width;
        ConfigFilterEditorWindow.I.Save();
    }

    protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (e.Key == System.Windows.Input.Key.Z && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            DataContext.Cast<FilterEditorViewModel>().EntitiesPool.SelectedItem.UndoExecute();
        else if (e.Key == System.Windows.Input.Key.Y && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            DataContext.Cast<FilterEditorViewModel>().EntitiesPool.SelectedItem.RedoExecute();
    }
}
