/*
 * Attached properties that let a DataGrid be driven from bindings. The first is a bindable column
 * list that is mirrored into the grid's Columns. The second is a per-column custom sorter that
 * replaces the grid's own sort. The third is a column Id that marks which column shows as sorted.
 * BindableColumns copies the list in once and then follows its CollectionChanged events, while
 * AllowCustomSort hooks the grid's Sorting event, where a column's ICustomSorter is installed on a
 * ListCollectionView source. SortingColumnId marks the matching ColumnId column as descending and
 * reapplies that on every ItemsSource change; SubscribedOnItemsChanged makes that subscription
 * happen once per grid, and ToSortInUIThread decides whether the view is really sorted.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.Common
{
    public class DataGridHelper
    {
        public static readonly DependencyProperty BindableColumnsProperty;

        public static readonly DependencyProperty CustomSorterProperty;

        public static readonly DependencyProperty AllowCustomSortProperty;

        public static readonly DependencyProperty ColumnIdProperty;

        public static readonly DependencyProperty SortingColumnIdProperty;

        public static readonly DependencyProperty SubscribedOnItemsChangedProperty;

        public static readonly DependencyProperty ToSortInUIThreadProperty;

        private static void OnBindableColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is cast without a check, so the owner must be a DataGrid; the existing columns are
            // cleared first, so a null new value leaves the grid with no columns.
            DataGrid dataGrid = d as DataGrid;
            ObservableCollection<DataGridColumn> observableCollection = e.NewValue as ObservableCollection<DataGridColumn>;
            dataGrid.Columns.Clear();
            if (observableCollection == null)
            {
                return;
            }
            foreach (DataGridColumn column in observableCollection)
            {
                dataGrid.Columns.Add(column);
            }
            // The grid follows the list's later changes.
            observableCollection.CollectionChanged += (sender, args) =>
            {
                // ObservableCollection.Clear raises Reset with no NewItems, so clearing the list
                // leaves the grid empty until columns are added again.
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    dataGrid.Columns.Clear();
                    if (args.NewItems != null)
                    {
                        foreach (DataGridColumn column in args.NewItems)
                        {
                            dataGrid.Columns.Add(column);
                        }
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (DataGridColumn column in args.NewItems)
                    {
                        dataGrid.Columns.Add(column);
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Move)
                {
                    // Move and Replace use the list's indexes directly on Columns, so the grid's
                    // columns must stay in the same order as the list for these to hit the right
                    // column.
                    dataGrid.Columns.Move(args.OldStartingIndex, args.NewStartingIndex);
                }
                else if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (DataGridColumn column in args.OldItems)
                    {
                        dataGrid.Columns.Remove(column);
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Only the first new item is used, matching a single-item indexer set on the
                    // list.
                    dataGrid.Columns[args.NewStartingIndex] = args.NewItems[0] as DataGridColumn;
                }
            };
        }

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
        {
            return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
        }

        public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
        {
            gridColumn.SetValue(CustomSorterProperty, value);
        }

        public static bool GetAllowCustomSort(DataGrid grid)
        {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }

        public static void SetAllowCustomSort(DataGrid grid, bool value)
        {
            grid.SetValue(AllowCustomSortProperty, value);
        }

        private static void OnAllowCustomSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = d as DataGrid;
            if (dataGrid == null)
            {
                return;
            }
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            // Only a false-to-true change subscribes; every other change unsubscribes, and
            // removing a handler that was never added has no effect.
            if (!oldValue && newValue)
            {
                dataGrid.Sorting += OnDataGridSorting;
                return;
            }
            dataGrid.Sorting -= OnDataGridSorting;
        }

        private static void OnDataGridSorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null || !GetAllowCustomSort(dataGrid))
            {
                return;
            }
            // The check runs before the sorter lookup, so a grid with any other ItemsSource throws
            // on every sort, even for columns without a sorter.
            ListCollectionView listCollectionView = dataGrid.ItemsSource as ListCollectionView;
            if (listCollectionView == null)
            {
                throw new Exception("The DataGrid's ItemsSource property must be of type, ListCollectionView");
            }
            ICustomSorter customSorter = GetCustomSorter(e.Column);
            // Columns without a sorter keep the grid's default sorting, because Handled stays
            // false.
            if (customSorter == null)
            {
                return;
            }
            // Handled stops the grid from applying its own SortDescriptions; assigning CustomSort
            // makes the view sort with the sorter's new direction.
            e.Handled = true;
            ListSortDirection? sortDirection = e.Column.SortDirection;
            // Toggles the direction: a column that is unsorted or descending becomes Ascending and
            // an ascending one becomes Descending, so clicks go null, Ascending, Descending,
            // Ascending.
            ListSortDirection listSortDirection = sortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            customSorter.SortDirection = listSortDirection;
            e.Column.SortDirection = listSortDirection;
            listCollectionView.CustomSort = customSorter;
        }

        public static string GetColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnIdProperty);
        }

        public static void SetColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnIdProperty, value);
        }

        public static string GetSortingColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(SortingColumnIdProperty);
        }

        public static void SetSortingColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(SortingColumnIdProperty, value);
        }

        public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
        }

        public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedOnItemsChangedProperty, value);
        }

        public static bool GetToSortInUIThread(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSortInUIThreadProperty);
        }

        public static void SetToSortInUIThread(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSortInUIThreadProperty, value);
        }

        private static void OnSortingColumnIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is cast directly, so SortingColumnId may only be set on a DataGrid.
            DataGrid dataGrid = (DataGrid)d;
            if (!GetSubscribedOnItemsChanged(dataGrid))
            {
                // The descriptor reports ItemsSource changes, which lets OnItemsSourceChanged
                // reapply the stored Id to each new source.
                DependencyPropertyDescriptor dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
                if (dependencyPropertyDescriptor != null)
                {
                    dependencyPropertyDescriptor.AddValueChanged(dataGrid, OnItemsSourceChanged);
                }
                // This flag keeps later Id changes from adding the ItemsSource handler again.
                SetSubscribedOnItemsChanged(dataGrid, true);
            }
            // The values are compared as objects, so this is a reference comparison of the two
            // strings.
            if (e.OldValue != e.NewValue)
            {
                ApplySortingColumn(dataGrid, (string)e.NewValue);
            }
        }

        /// <summary>
        /// Runs after each ItemsSource change on a subscribed grid; with no Id stored the grid is
        /// left as it is.
        /// </summary>
        private static void OnItemsSourceChanged(object sender, EventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            if (GetSortingColumnId(dataGrid) == null)
            {
                return;
            }
            ApplySortingColumn(dataGrid, GetSortingColumnId(dataGrid));
        }

        /// <summary>
        /// Clears all sort descriptions and then walks every column: a column whose ColumnId equals
        /// columnId gets a descending arrow and every other column loses its arrow. The view is
        /// sorted by that column's SortMemberPath only when ToSortInUIThread is true; otherwise
        /// just the arrow changes. If several columns share the Id, each one is added in column
        /// order; if none matches, the grid ends with no sort and no arrows. A null columnId
        /// matches every column that has no ColumnId.
        /// </summary>
        private static void ApplySortingColumn(DataGrid dataGrid, string columnId)
        {
            dataGrid.Items.SortDescriptions.Clear();
            foreach (DataGridColumn current in dataGrid.Columns)
            {
                if (GetColumnId(current) == columnId)
                {
                    if (GetToSortInUIThread(dataGrid))
                    {
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(current.SortMemberPath, ListSortDirection.Descending));
                    }
                    current.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    current.SortDirection = null;
                }
            }
        }

        /// <summary>
        /// ToSortInUIThread defaults to true, so grids sort their view unless it is set to false;
        /// CustomSorter has no metadata and reads as null on columns that were never given one.
        /// </summary>
        static DataGridHelper()
        {
            BindableColumnsProperty = DependencyProperty.RegisterAttached("BindableColumns", typeof(ObservableCollection<DataGridColumn>), typeof(DataGridHelper), new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(), OnBindableColumnsChanged));
            CustomSorterProperty = DependencyProperty.RegisterAttached("CustomSorter", typeof(ICustomSorter), typeof(DataGridHelper));
            AllowCustomSortProperty = DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool), typeof(DataGridHelper), new UIPropertyMetadata(false, OnAllowCustomSortChanged));
            ColumnIdProperty = DependencyProperty.RegisterAttached("ColumnId", typeof(string), typeof(DataGridHelper), new PropertyMetadata(null));
            SortingColumnIdProperty = DependencyProperty.RegisterAttached("SortingColumnId", typeof(string), typeof(DataGridHelper), new FrameworkPropertyMetadata(null, OnSortingColumnIdChanged));
            SubscribedOnItemsChangedProperty = DependencyProperty.RegisterAttached("SubscribedOnItemsChanged", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(false));
            ToSortInUIThreadProperty = DependencyProperty.RegisterAttached("ToSortInUIThread", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(true));
        }
    }
}
