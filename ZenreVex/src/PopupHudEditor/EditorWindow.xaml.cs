/*
 * Code-behind for the pop-up HUD editor window. It turns key presses into commands on the editor
 * view model and on the focused stats table, and it tells the current stat page where the centre
 * of its scroll viewport is. It also resizes the left filters tree and the right properties panel
 * when their drag thumbs move, keeping each panel at least a shared minimum width. When a drag
 * ends, the panel's width is written to ConfigPopupHudEditor and saved, and closing the window
 * forces a garbage collection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;
using MaterialDalronexDesign;

namespace ZenreVex.PopupHudEditor
{
    public partial class EditorWindow : MaterialWindow
    {
        /// <summary>
        /// Lower bound for both the Width and the MaxWidth of both side panels, the filters tree
        /// included, despite the name.
        /// </summary>
        private const double kPropertiesWidgetMinWidth = 325;

        /// <summary>
        /// Maps each side border to its panel, LEFT to the filters tree and RIGHT to the properties
        /// view, and is filled in the constructor.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<BorderEnum, FrameworkElement> hidableBorders = new System.Collections.Generic.Dictionary<BorderEnum, FrameworkElement>();

        public EditorWindow()
        {
            // Must run first so that the named panels exist before they are put into the map.
            InitializeComponent();
            hidableBorders[BorderEnum.LEFT] = FiltersTreeView;
            hidableBorders[BorderEnum.RIGHT] = PropertiesView;

            // Garbage Collect each time this window is closed
            Closed += (s,e) => GCHelper.CollectAndLog();
        }

        private void PreviewButton_Click(object sender, RoutedEventArgs e)
        {
        }

        void NewTable_Click(object sender, RoutedEventArgs e)
        {
            newTablePopup.IsOpen = true;
        }

        /// <summary>Tells the page the centre of its visible area, where the ...InCenter commands place new items.</summary>
        private void StatPage_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var viewer = (ScrollViewer)sender;
            // Example: HorizontalOffset 100 and ViewportWidth 600 give a centre x of 100 + 300 =
            // 400.
            if (viewer.DataContext is StatPageViewModel page)
                page.VisibleAreaCenter = new Point(viewer.HorizontalOffset + viewer.ViewportWidth / 2, viewer.VerticalOffset + viewer.ViewportHeight / 2);
        }

        /// <summary>
        /// Window-level shortcuts. A plain TextBox keeps its own keys, and only text boxes bound to
        /// a TextCellContentViewModel fall through to the shortcuts below.
        /// </summary>
        private void Window_KeyDown(object sender, RoutedEventArgs e)
        {
            //intercept for textbox
            if (e.OriginalSource is TextBox && !(((FrameworkElement)e.OriginalSource).DataContext is TextCellContentViewModel))
                return;

            var vm = DataContext as EditorViewModel;
            var eKeyArgs = e as KeyEventArgs;
            Key key = eKeyArgs.Key;

            // Table clipboard commands
            if (vm.SelectedPopup?.SelectedStatPage?.FocusedStatsTable is StatsTableViewModel table)
            {
                // Modifiers must be exactly Control, so Ctrl+Shift+C does not match. At most one
                // clipboard command runs per key press, and only when its CanExecute allows it.
                if (Keyboard.Modifiers == ModifierKeys.Control && eKeyArgs.Key == Key.C
                    && vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
                {
                    vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
                }
                
                else if (Keyboard.Modifiers == ModifierKeys.Control && eKeyArgs.Key == Key.X
                    && vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
                {
                    vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
                }

                else if (Keyboard.Modifiers == ModifierKeys.Control && eKeyArgs.Key == Key.V
                    && vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
                {
                    vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
                }

                else if (eKeyArgs.Key == Key.Delete
                    && vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
                {
                    vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
                }
            }

            // Stat Page commands
            if (eKeyArgs.Key == Key.Delete)
            {
                // Delete also reaches this line after the table's Clear branch, so one press can
                // clear cells and delete selected page items. This path goes through RootPopup
                // rather than SelectedPopup.
                vm.RootPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && key == Key.Z)
            {
                if (vm.UndoCommand.CanExecute(null))
                    vm.UndoCommand.Execute(null);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && key == Key.Y)
            {
                if (vm.RedoCommand.CanExecute(null))
                    vm.RedoCommand.Execute(null);
            }
        }

        private void OnDragPropertiesWidget(object sender, DragDeltaEventArgs e)
        {
            // Dragging left, a negative change, widens the right-hand panel. A MaxWidth of 400
            // with a change of -50 gives 450, while a change of +100 gives 300, which is raised to
            // 325.
            PropertiesView.MaxWidth = Math.Max(kPropertiesWidgetMinWidth, PropertiesView.MaxWidth - e.HorizontalChange);

            // While Width is unset (NaN), only MaxWidth moves and the panel keeps sizing itself.
            if (Double.IsNaN(PropertiesView.Width))
                return;

            // Width moves by the same amount, kept between 325 and the new MaxWidth.
            PropertiesView.Width = Math.Max(kPropertiesWidgetMinWidth, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange));
        }

        private void OnDragFiltersTreeWidget(object sender, DragDeltaEventArgs e)
        {
            // This mirrors the properties panel, because the filters tree sits on the left:
            // dragging right adds to it.
            FiltersTreeView.MaxWidth = Math.Max(kPropertiesWidgetMinWidth, FiltersTreeView.MaxWidth + e.HorizontalChange);

            if (Double.IsNaN(FiltersTreeView.Width))
                return;
            
            FiltersTreeView.Width = Math.Max(kPropertiesWidgetMinWidth, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange));
        }

        private void OnDragPropertiesWidgetCompleted(object sender, DragCompletedEventArgs e)
        {
            // Remember our dragging width
            ConfigPopupHudEditor.I.PropertiesPanelWidth = PropertiesView.Width;
            // Saved after every completed drag. The stored value is NaN if Width was never set.
            ConfigPopupHudEditor.I.Save();
        }

        private void OnDragFiltersTreeWidgetCompleted(object sender, DragCompletedEventArgs e)
        {
            // Remember our dragging width
            ConfigPopupHudEditor.I.FiltersTreeWidth = FiltersTreeView.Width;
            // Saved after every completed drag, like the properties width.
            ConfigPopupHudEditor.I.Save();
        }
    }
}
