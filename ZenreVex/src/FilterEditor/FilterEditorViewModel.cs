/*
 * Backs the filter editor by opening whichever filter is picked in the shared filters tree and
 * letting the user test the selected filter. It also writes the filters panel's collapsed state to
 * the window settings on each toggle.
 */
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Model;
using Common;

namespace ZenreVex.FilterEditor;

public class FilterEditorViewModel : MultiEntityEditorViewModel<Filter, FilterViewModel>
{
    private bool _isFiltersPannelCollapsed;

    public bool IsFiltersPanelCollapsed
    {
        get => _isFiltersPannelCollapsed;
        set
        {
            _isFiltersPannelCollapsed = value;
            RaisePropertyChanged(nameof(IsFiltersPanelCollapsed));
        }
    }

    public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

    public FilterEditorViewModel(Filter filter) : base(filter, x => new FilterViewModel(x))
    {
        IsFiltersPanelCollapsed = ConfigFilterEditorWindow.I.IsFitersTreeCollapsed;
        SwitchIsCollapsedFiltersCommand = new RelayCommand(OnSwitchIsCollapsedFilters);
        FiltersTree = Workflow.Get<MultiEntityRootFolder<Filter>>();
        // The panel lists the root's children, so the root counts as open when the selection is deleted.
        FiltersTree.IsExpanded = true;
        FiltersTree.SelectedEntityChanged += OnSelectedFilterChanged;
    }

    public MultiEntityRootFolder<Filter> FiltersTree { get; }

    /// <summary>
    /// A new command is built on each read, and it can run only while a filter is selected.
    /// </summary>
    public ICommand TestCommand => new RelayCommand(OnTestFilter, () => EntitiesPool.SelectedItem != null);
    
    public override bool OnOkCanExecute()
    {
        // Outside dialog mode OK stays disabled. Otherwise any non-default section enables it: for
        // example, a default action tab with non-default preflop hand details returns true.
        if (!IsInDialogMode) return false;
        if (!EntitiesPool.SelectedItem.ActionTab.IsDefault) return true;
        return !EntitiesPool.SelectedItem.HandStrengthTab.ExpressionPanelPanel.IsDefault || !EntitiesPool.SelectedItem.PreflopTab.HandDetails.IsDefault;
    }

    private void OnSwitchIsCollapsedFilters()
    {
        IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed;
        // Saving right away carries the state to the next editor, whose constructor reads it.
        ConfigFilterEditorWindow.I.IsFitersTreeCollapsed = IsFiltersPanelCollapsed;
        ConfigFilterEditorWindow.I.Save();
    }

    private void OnSelectedFilterChanged(Filter filter)
    {
        // The filter chosen in the tree is opened in the editor.
        if (filter != null)
            EntitiesPool.SelectModel(filter);
    }

    private void OnTestFilter()
    {
        // GetModel receives a protobuf clone of the selected model, and its result is what gets
        // shown for testing.
        TestFilterSevice.ShowTest(EntitiesPool.SelectedItem?.GetModel(EntitiesPool.SelectedItem.Model.CloneByProto()));
    }
}
