/*
 * Builds WPF Grid layouts in code through extension methods that append row and column
 * definitions, place elements into cells and clear a grid for rebuilding. Placement works by
 * setting the Grid attached properties on an element and then adding it to Children. Placement
 * never creates definitions, so callers add rows and columns first with AddRows, AddColumns or
 * AddMinimumRowsAndColumns. Most methods return the grid or the element they were given, so calls
 * can be chained.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public static class GridExtensions
    {
        /// <summary>
        /// Adds count columns that share one width and minimum; a count of zero or less adds
        /// nothing.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count, GridLength width, double minWidth = 0)
        {
            for (var index = 0; index < count; index++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() {Width = width, MinWidth = minWidth});
            }

            return grid;
        }

        public static Grid AddRows(this Grid grid, int count, GridLength height, double minHeight = 0)
        {
            for (var index = 0; index < count; index++)
            {
                grid.RowDefinitions.Add(new RowDefinition() {Height = height, MinHeight = minHeight});
            }

            return grid;
        }

        /// <summary>Columns added here keep WPF defaults, which is star width with no minimum.</summary>
        public static Grid AddColumns(this Grid grid, int count)
        {
            for (var index = 0; index < count; index++)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            return grid;
        }

        /// <summary>
        /// Rows added here keep WPF defaults, as in the AddColumns overload above.
        /// </summary>
        public static Grid AddRows(this Grid grid, int count)
        {
            for (var index = 0; index < count; index++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }

            return grid;
        }

        /// <summary>
        /// A null grid does nothing and returns null, and a null element leaves the grid unchanged.
        /// The margin is applied only to a FrameworkElement and only when it is not almost zero, so
        /// the default of 0 keeps whatever Margin the element already has.
        /// </summary>
        public static Grid Add(this Grid grid, UIElement el, int column, int row, double margin = 0, int columnSpan = 1, int rowSpan = 1)
        {
            if (grid != null)
            {
                if (el == null)
                {
                    return grid;
                }

                // The attached cell and span values are set before the element joins Children, so
                // it is laid out in its cell from the start.
                Grid.SetColumn(el, column);
                Grid.SetRow(el, row);
                Grid.SetColumnSpan(el, columnSpan);
                Grid.SetRowSpan(el, rowSpan);

                FrameworkElement fe = el as FrameworkElement;
                if (fe != null && !margin.IsAlmostEqual(0))
                {
                    fe.Margin = new Thickness(margin);
                }

                grid.Children.Add(el);
            }

            return grid;
        }

        /// <summary>
        /// Returns the element typed as T rather than the grid, so the caller can keep configuring
        /// it after placing it.
        /// </summary>
        public static T AddChild<T>(this Grid grid, T el, int column, int row, double margin = 0, int columnSpan = 1, int rowSpan = 1)
            where T : UIElement
        {
            grid.Add(el, column, row, margin, columnSpan, rowSpan);
            return el;
        }

        /// <summary>Places el at index along the grid's line: the row when the grid has more rows than columns, else the column.</summary>
        public static T AddChild<T>(this Grid grid, T el, int index) where T : UIElement =>
            grid.RowDefinitions.Count > grid.ColumnDefinitions.Count ? grid.AddChild(el, 0, index) : grid.AddChild(el, index, 0);

        /// <summary>
        /// The panel spans columnSpan columns and one row, keeps its own margin, and is returned so
        /// the caller can fill it.
        /// </summary>
        public static StackPanel AddHorizontalStackPanel(this Grid grid, int column, int row, int columnSpan = 1)
        {
            var panel = new StackPanel() {Orientation = Orientation.Horizontal};
            grid.AddChild(panel, column, row, columnSpan:columnSpan);
            return panel;
        }

        /// <summary>
        /// Grows the definitions until indexes row and col exist and never removes any; for
        /// example, row 2 and col 0 on an empty grid add one column and three rows. Row comes first
        /// here, while SetRowAndColumn takes the column first.
        /// </summary>
        public static void AddMinimumRowsAndColumns(this Grid grid, int row, int col)
        {
            while (grid.ColumnDefinitions.Count < col + 1)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            while (grid.RowDefinitions.Count < row + 1)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
        }

        public static UIElement SetRowAndColumn(this UIElement el, int col, int row)
        {
            Grid.SetRow(el, row);
            Grid.SetColumn(el, col);
            return el;
        }

        /// <summary>
        /// rowSpan defaults to 1, so passing only a column span also resets any earlier row span to
        /// 1.
        /// </summary>
        public static UIElement SetGridSpan(this UIElement el, int columnSpan, int rowSpan = 1)
        {
            Grid.SetColumnSpan(el, columnSpan);
            Grid.SetRowSpan(el, rowSpan);
            return el;
        }

        /// <summary>
        /// Removes the children and both definition lists, leaving an empty grid to rebuild.
        /// </summary>
        public static void ClearAll(this Grid grid)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
        }

        public static System.Collections.Generic.IEnumerable<UIElement> ChildrenEnamerable(this Grid grid)
        {
            return grid.Children.Cast<UIElement>();
        }

        public static ColumnDefinition WithMinWidth(this ColumnDefinition columnDefinition, double minWidth)
        {
            columnDefinition.MinWidth = minWidth;
            return columnDefinition;
        }

        public static RowDefinition WithMinHeight(this RowDefinition rowDefinition, double minHeight)
        {
            rowDefinition.MinHeight = minHeight;
            return rowDefinition;
        }
    }
}
