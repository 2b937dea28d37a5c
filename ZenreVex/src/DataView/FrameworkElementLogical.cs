using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Describes a view without creating it: ManualTreeHelper builds the WPF elements from GetRootView and the
    /// children, and rebuilds the parts whose RequiresUpdate is set.
    /// </summary>
    public abstract class FrameworkElementLogical
    {
        public List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();
        public FrameworkElement RootView;
        public bool RequiresUpdate;
        public bool IsRemovedFromVisualTree;
        public int Row, Column, RowSpan = 1, ColumnSpan = 1;
        public Thickness Margin;
        public double MinWidth, MinHeight;
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Stretch;

        public FrameworkElementLogical FirstChild => Children.FirstOrDefault();

        public abstract FrameworkElement GetRootView();

        /// <summary>Brings the element up to date after RequiresUpdate; returns it, or a new element that replaces it.</summary>
        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView) => GetRootView();

        public void AddLogicalChild(FrameworkElementLogical child)
        {
            if (child != null)
                Children.Add(child);
        }

        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            switch (rootView)
            {
                case Panel panel: panel.Children.Add(child); break;
                case Decorator decorator: decorator.Child = child; break;
                case ContentControl control: control.Content = child; break;
                default: throw new InvalidOperationException($"{GetType().Name} can't hold children");
            }
        }

        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            switch (rootView)
            {
                case Panel panel: panel.Children.Remove(child); break;
                case Decorator decorator when decorator.Child == child: decorator.Child = null; break;
                case ContentControl control when control.Content == child: control.Content = null; break;
            }
        }

        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            switch (rootView)
            {
                case Panel panel: return panel.Children.OfType<FrameworkElement>();
                case Decorator decorator: return new[] { decorator.Child }.OfType<FrameworkElement>();
                case ContentControl control: return new[] { control.Content }.OfType<FrameworkElement>();
                default: return Enumerable.Empty<FrameworkElement>();
            }
        }

        public FrameworkElementLogical SetColumnRow(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            Column = column;
            Row = row;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
            return this;
        }

        public FrameworkElementLogical WithMargin(double left, double top, double right, double bottom)
        {
            Margin = new Thickness(left, top, right, bottom);
            return this;
        }

        public FrameworkElementLogical AlignTopLeft()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            return this;
        }

        /// <summary>Gives the element this logical's layout: margin, alignments, min sizes and grid cell.</summary>
        public T SetProperties<T>(T element) where T : FrameworkElement
        {
            element.Margin = Margin;
            element.HorizontalAlignment = HorizontalAlignment;
            element.VerticalAlignment = VerticalAlignment;
            element.MinWidth = MinWidth;
            element.MinHeight = MinHeight;
            Grid.SetRow(element, Row);
            Grid.SetColumn(element, Column);
            Grid.SetRowSpan(element, Math.Max(1, RowSpan));
            Grid.SetColumnSpan(element, Math.Max(1, ColumnSpan));
            return element;
        }
    }

    public class GridLogical : FrameworkElementLogical
    {
        public List<ColumnDefinitionLogical> Columns = new List<ColumnDefinitionLogical>();
        public List<RowDefinitionLogical> Rows = new List<RowDefinitionLogical>();

        public override FrameworkElement GetRootView()
        {
            var grid = new Grid();
            Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition()));
            Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition()));
            return grid;
        }
    }

    public class BorderLogical : FrameworkElementLogical
    {
        public string Background;
        public string BorderBrush;
        public Thickness BorderThickness;

        public BorderLogical(FrameworkElementLogical child)
        {
            AddLogicalChild(child);
        }

        public override FrameworkElement GetRootView()
        {
            return new Border { Background = Background?.ToBrush(), BorderBrush = BorderBrush?.ToBrush(), BorderThickness = BorderThickness };
        }
    }

    public class TextBlockLogical : FrameworkElementLogical
    {
        public string Text;
        public FontOptions FontOptions = FontOptions.Default;

        public override FrameworkElement GetRootView()
        {
            return new TextBlock { Text = Text }.WithFontOptions(FontOptions);
        }
    }

    /// <summary>A popup: its stat pages, one tab each.</summary>
    public class PopupViewLogical : FrameworkElementLogical
    {
        public Popup Popup;

        public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            Popup = popup;
            foreach (var page in popup.StatPages)
            {
                var pageLogical = new StatPageViewLogical { Header = page.Title };
                page.StatPageItems.ForEach(x => pageLogical.AddLogicalChild(new StatPageItemViewLogical(x, data, context, default)));
                AddLogicalChild(new TabItemLogical { Header = page.Title }.Do(x => x.AddLogicalChild(pageLogical)));
            }
        }

        public override FrameworkElement GetRootView()
        {
            return new TabControl { Background = Popup.Background?.ToBrush() };
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((TabControl)rootView).Items.Add(child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((TabControl)rootView).Items.Remove(child);
        }

        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return ((TabControl)rootView).Items.OfType<FrameworkElement>();
        }
    }

    /// <summary>Builds WPF elements from logical views and keeps them in step with later changes.</summary>
    public static class ManualTreeHelper
    {
        public static readonly DependencyProperty LogicalViewProperty =
            DependencyProperty.RegisterAttached("LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper));

        public static void SetLogicalView(FrameworkElement view, FrameworkElementLogical logical) => view.SetValue(LogicalViewProperty, logical);

        public static FrameworkElementLogical GetLogicalView(FrameworkElement view) => (FrameworkElementLogical)view.GetValue(LogicalViewProperty);

        /// <summary>Creates the element of the logical and of its children (until toCancel answers true); the parent only hosts the result.</summary>
        public static FrameworkElement BuildVisualTree(FrameworkElement parent, FrameworkElementLogical logical, Func<bool> toCancel = null)
        {
            return Attach(logical, logical.GetRootView(), toCancel);
        }

        private static FrameworkElement Attach(FrameworkElementLogical logical, FrameworkElement root, Func<bool> toCancel = null)
        {
            logical.SetProperties(root);
            logical.RootView = root;
            logical.RequiresUpdate = false;
            logical.IsRemovedFromVisualTree = false;
            SetLogicalView(root, logical);
            foreach (var child in logical.Children.ToList())
            {
                if (toCancel?.Invoke() == true)
                    break;
                logical.AddChild(root, BuildVisualTree(root, child, toCancel));
            }
            return root;
        }

        /// <summary>
        /// Removes the elements of dropped children, updates (or replaces) those whose RequiresUpdate is set, adds
        /// new children and goes on down the tree.
        /// </summary>
        public static void UpdateVisualTree(FrameworkElementLogical logical, Func<bool> toCancel = null)
        {
            var root = logical.RootView;
            if (root == null || toCancel?.Invoke() == true)
                return;
            var shown = new HashSet<FrameworkElementLogical>();
            foreach (var view in logical.GetChildrenViews(root).ToList())
            {
                var childLogical = GetLogicalView(view);
                if (childLogical != null && logical.Children.Contains(childLogical) && childLogical.RootView == view)
                {
                    if (!childLogical.RequiresUpdate)
                    {
                        shown.Add(childLogical);
                        continue;
                    }
                    var updated = childLogical.UpdateRootView(view);
                    childLogical.RequiresUpdate = false;
                    if (updated == view)
                    {
                        shown.Add(childLogical);
                        continue;
                    }
                    logical.RemoveChild(root, view);
                    logical.AddChild(root, Attach(childLogical, updated));
                    continue;
                }
                logical.RemoveChild(root, view);
                if (childLogical != null && !logical.Children.Contains(childLogical))
                    childLogical.IsRemovedFromVisualTree = true;
            }
            foreach (var child in logical.Children.ToList())
            {
                if (shown.Contains(child))
                    UpdateVisualTree(child, toCancel);
                else if (child.RootView == null || GetLogicalView(child.RootView) != child || child.RootView.Parent == null)
                    logical.AddChild(root, BuildVisualTree(root, child));
            }
            logical.RequiresUpdate = false;
        }
    }
}

namespace ZenreVex.DataView
{
    /// <summary>Fills popup windows with the elements of their logical views.</summary>
    public static class ManualPopupHelper
    {
        /// <summary>Builds the children of the root's logical into the root element; activeTab selects a tab of the popup.</summary>
        public static void InitializePopup(FrameworkElement rootView, FrameworkElementLogical rootLogical, FrameworkElementLogical popupLogical, int activeTab = 0)
        {
            foreach (var child in rootLogical.Children.ToList())
                rootLogical.AddChild(rootView, ManualTreeHelper.BuildVisualTree(rootView, child));
            if (popupLogical.RootView is TabControl tabs && activeTab < tabs.Items.Count)
                tabs.SelectedIndex = activeTab;
        }

        /// <summary>Opens the player's main popup near the mouse; null when there is no popup profile.</summary>
        public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
        {
            if (popupProfile == null)
                return null;
            var mainLogical = new MainPopupLogical(data, context, popupProfile);
            var windowLogical = new PopupWindowLogical(mainLogical) { PinOnMoved = true };
            var popup = (Window)windowLogical.GetRootView();
            windowLogical.RootView = popup;
            ManualTreeHelper.SetLogicalView(popup, windowLogical);
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(popup, -50, -75);
            PopupHelper.SetIsMainPopup(popup, true);
            InitializePopup(popup, windowLogical, mainLogical);
            popup.Show();
            return popup;
        }
    }
}
