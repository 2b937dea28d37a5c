using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>The settings window: the config view with one page per [Config] settings class.</summary>
    public class ConfigWindow : MaterialWindow
    {
        public ConfigWindow()
        {
            Title = "Settings";
            Width = 800;
            Height = 600;
            Content = new ConfigView();
        }
    }

    /// <summary>
    /// Builds a settings page from a settings view model: its view where ConfigView.xaml holds a DataTemplate for the
    /// view model (the pages whose settings are lists), else an editor per simple property; then Save and Reset.
    /// </summary>
    public static class ConfigPages
    {
        public static void AddTo(TabControl tabs)
        {
            foreach (var type in typeof(ConfigPages).Assembly.GetTypes().Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false)))
            {
                var model = (type.GetProperty("I", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) ?? type.GetProperty("I", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))?.GetValue(null);
                var vmType = type.GetCustomAttribute<ViewModelAttribute>().ViewModelType;
                if (model == null || vmType.GetConstructor(new[] { type, typeof(bool), typeof(object) }) == null) continue;
                var viewModel = Activator.CreateInstance(vmType, model, true, null);
                bool hasView = tabs.TryFindResource(new DataTemplateKey(vmType)) != null;
                tabs.Items.Add(new TabItem { Header = type.Name.Replace("Config", ""), Content = CreatePage(viewModel, hasView) });
            }
        }

        private static FrameworkElement CreatePage(object viewModel, bool hasView)
        {
            var panel = new StackPanel { Margin = new Thickness(8), DataContext = viewModel };
            if (hasView)
                panel.Children.Add(new ContentControl { Content = viewModel });
            foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => !hasView && x.GetIndexParameters().Length == 0))
            {
                var editor = CreateEditor(property);
                if (editor == null) continue;
                var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                row.Children.Add(new TextBlock { Text = property.Name, Width = 260 });
                row.Children.Add(editor);
                panel.Children.Add(row);
            }

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 8, 0, 0) };
            var save = new Button { Content = "Save", Margin = new Thickness(0, 0, 8, 0) };
            save.Click += (s, e) => viewModel.GetType().GetMethod("SaveIfChanged")?.Invoke(viewModel, null);
            var reset = new Button { Content = "Reset to default" };
            reset.SetBinding(Button.CommandProperty, "ResetToDefaultCommand");
            buttons.Children.Add(save);
            buttons.Children.Add(reset);
            panel.Children.Add(buttons);
            return new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        private static FrameworkElement CreateEditor(PropertyInfo property)
        {
            var type = property.PropertyType;
            bool writable = property.CanWrite && property.GetSetMethod() != null;
            if (type == typeof(bool) && writable)
                return Bound(new CheckBox(), CheckBox.IsCheckedProperty, property.Name);
            if ((type == typeof(int) || type == typeof(double) || type == typeof(string)) && writable)
                return Bound(new TextBox(), TextBox.TextProperty, property.Name);
            if (type == typeof(ColorPickerViewModel))
                return Bound(new TextBox(), TextBox.TextProperty, property.Name + ".SelectedColor");
            if (type == typeof(RangeViewModel))
            {
                var range = new StackPanel { Orientation = Orientation.Horizontal };
                range.Children.Add(Bound(new TextBox { Width = 60 }, TextBox.TextProperty, property.Name + ".Left"));
                range.Children.Add(Bound(new TextBox { Width = 60 }, TextBox.TextProperty, property.Name + ".Right"));
                return range;
            }
            return null;
        }

        private static FrameworkElement Bound(FrameworkElement element, DependencyProperty dp, string path)
        {
            element.SetBinding(dp, new Binding(path) { Mode = BindingMode.TwoWay });
            return element;
        }
    }
}
