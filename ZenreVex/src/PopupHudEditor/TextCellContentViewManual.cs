/*
 * A WPF Border that shows a cell's text as a read-only TextBlock, or as an editable TextBox while
 * the view model's IsInEditMode is true, and replaces its Child whenever that flag changes. It
 * listens to the view model's PropertyChanged for edit mode and alignment changes, re-subscribing
 * on Loaded and unsubscribing on Unloaded. Leaving edit mode copies the TextBox text back into the
 * view model. Focus loss, Escape or Return end editing, and an arrow key at the end of the text
 * moves focus to an enclosing keyboard scope. DataContext must already be a
 * TextCellContentViewModel when OnInitialized runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewManual : Border
    {
        private TextCellContentViewModel vm;
        private StatsTableCellViewModel cellVm;

        /// <summary>
        /// Reads DataContext once and caches it; only the DataContext-change override replaces the
        /// cached value.
        /// </summary>
        private TextCellContentViewModel Vm
        {
            get
            {
                if (vm == null)
                    vm = DataContext as TextCellContentViewModel;

                return vm;
            }
        }

        /// <summary>
        /// Reads the DataContext of the element two levels up the visual tree and caches the first
        /// non-null result.
        /// </summary>
        private StatsTableCellViewModel CellVm
        {
            get
            {
                if (cellVm == null)
                    cellVm = ((VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(this) as FrameworkElement))
                              as FrameworkElement).DataContext as StatsTableCellViewModel;
                return cellVm;
            }
        }

        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);

            Unloaded += OnUnloaded;
            Loaded += OnCellLoaded;
            Background = Brushes.Transparent;
            // Vm is dereferenced without a null check, so a missing or mistyped DataContext throws
            // here.
            if (Vm.IsInEditMode)
                ShowTextBox();
            else
                ShowTextBlock();

            Vm.PropertyChanged += OnPropertyChanged;

            VerticalAlignment = Vm.VerticalAlignment;
            HorizontalAlignment = Vm.HorizontalAlignment;
        }

        private void Initialize()
        {
            if (Vm.IsInEditMode)
                ShowTextBox();
            else
                ShowTextBlock();

            Vm.PropertyChanged += OnPropertyChanged;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only swaps between two TextCellContentViewModel instances are handled: the old
            // handlers are detached and Child is cleared so Initialize builds a fresh view for the
            // new model.
            if(e.Property == DataContextProperty && e.NewValue != e.OldValue
                && e.OldValue is TextCellContentViewModel && e.NewValue is TextCellContentViewModel)
            {
                (e.OldValue as TextCellContentViewModel).PropertyChanged -= OnPropertyChanged;
                if (Child is TextBox oldTb)
                    oldTb.LostFocus -= OnLostFocus;
                Child = null;
                vm = e.NewValue as TextCellContentViewModel;
                Initialize();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TextCellContentViewModel.IsInEditMode))
            {
                ConfigureView(Vm.IsInEditMode);
            }
            else if (e.PropertyName == nameof(TextCellContentViewModel.HorizontalAlignment))
            {
                HorizontalAlignment = Vm.HorizontalAlignment;
            }
            else if(e.PropertyName == nameof(TextCellContentViewModel.VerticalAlignment))
            {
                VerticalAlignment = Vm.VerticalAlignment;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Vm.PropertyChanged -= OnPropertyChanged;
        }

        private void OnCellLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription, whether or not the one from
            // OnInitialized is still attached after an Unloaded/Loaded cycle.
            Vm.PropertyChanged -= OnPropertyChanged;
            Vm.PropertyChanged += OnPropertyChanged;
        }

        private void ConfigureView(bool isInEditMode)
        {
            if (isInEditMode)
                ShowTextBox();
            else
                ShowTextBlock();
        }

        private void ShowTextBox()
        {
            TextBoxNoMenu tb = CreateTextBox();
            Child = tb;
            tb.Loaded += OnLoaded;
            tb.LostFocus += OnLostFocus;
        }

        private void ShowTextBlock()
        {
            TextBox tb = Child as TextBox;
            TextBlock textBlock = new TextBlock();
            // Writes the edited text back before the TextBlock is built, so both Escape and Return
            // keep what was typed.
            if (tb != null)
                Vm.Text = tb.Text;

            // Text that is empty or only whitespace leaves the cell with no child at all.
            if (string.IsNullOrWhiteSpace(Vm.Text))
                Child = null;
            else
            {
                // Both bindings resolve against the inherited DataContext; the text binding is
                // one-way because edits flow back only through the copy above.
                textBlock.SetBinding(FontOptions.ValueProperty, new Binding(nameof(Vm.FontOptions) + "." + nameof(Vm.FontOptions.Value)));
                textBlock.SetBinding(TextBlock.TextProperty, new Binding(nameof(Vm.Text)) { Mode = BindingMode.OneWay });
                Child = textBlock;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();

            // A non-null buffer means editing began with a typed character that CreateTextBox
            // appended. The caret goes to the end and the buffer is cleared so the character is
            // not appended a second time.
            if (Vm.EditableCharBuf != null)
            {
                tb.CaretIndex = tb.Text.Length;
                Vm.EditableCharBuf = null;
            }
            else if (tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true) >= 0)
                tb.CaretIndex = tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true);
        }

        private void OnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // The handler detaches itself so the discarded TextBox cannot end edit mode again.
            Vm.IsInEditMode = false;
            ((TextBox)sender).LostFocus -= OnLostFocus;
        }

        private TextBoxNoMenu CreateTextBox()
        {
            // Starting text is the view model text plus any pending typed character, e.g. "Ab"
            // with buffer "c" gives "Abc".
            TextBoxNoMenu tb = new TextBoxNoMenu()
            {
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Text = Vm.Text + Vm.EditableCharBuf,
                TextWrapping = TextWrapping.WrapWithOverflow
            };

            tb.SetBinding(FontOptions.ValueProperty, new Binding(nameof(Vm.FontOptions)+"."+nameof(Vm.FontOptions.Value)));
            tb.PreviewKeyDown += (s, e) =>
            {
                // Only an arrow pressed with the caret at the end of the text moves focus out; the
                // key is not marked handled.
                if (e.Key.IsArrow() && tb.CaretIndex == tb.Text.Length)
                {
                    UIElement element = tb.FindParentsWithDataContext<IKeyboardScope>()
                                                                            .FirstOrDefault(x => x.Focusable);

                    if (element != null)
                        Keyboard.Focus(element);
                }
            };

            tb.KeyDown += (s, e) =>
            {
                // The test needs exactly Control, so Ctrl+Shift+Return falls through to the Return
                // handling below.
                if(Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (e.Key == Key.Return)
                    {
                        tb.Text += "\n";
                        tb.CaretIndex = tb.Text.Length+1;
                        return;
                    }
                }

                // Moving focus to the scope raises LostFocus, which ends edit mode; edit mode is
                // set off directly only when no focusable scope is found.
                if (e.Key == Key.Escape || e.Key == Key.Return)
                {
                    UIElement element = tb.FindParentsWithDataContext<IKeyboardScope>()
                        .FirstOrDefault(x => x.Focusable);

                    if (element != null)
                    {
                        Keyboard.Focus(element);
                        return;
                    }
                    else
                        Vm.IsInEditMode = false;
                }
            };

            return tb;
        }
    }
}
