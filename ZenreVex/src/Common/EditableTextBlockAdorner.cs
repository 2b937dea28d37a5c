/*
 * Draws a TextBox over an EditableTextBlock as its only visual child, framed by a 1-unit border in
 * the block's foreground brush. The box's Text is bound two-way to the block's Text with explicit
 * updates, so typing changes nothing until Return or Escape pushes the box's text to the block.
 * The box takes focus on each arrange pass and puts the caret at the end once loaded. Its
 * LostFocus and KeyUp events are exposed so the owning block can leave edit mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZenreVex.Common
{
    public partial class EditableTextBlockAdorner : Adorner
    {
        readonly VisualCollection _visuals;
        readonly TextBox _textBox;
        readonly TextBlock _bindedTextBlock;
        Brush borderBrush;
        /// <summary>
        /// Captured once in the constructor; Escape writes this value back to the block.
        /// </summary>
        string textBoxText;

        /// <summary>
        /// A text box over the block, bound to its Text; the text is written back on Return and
        /// put back on Escape.
        /// </summary>
        public EditableTextBlockAdorner(EditableTextBlock adornedElement) : base(adornedElement)
        {
            _bindedTextBlock = adornedElement;
            textBoxText = adornedElement.Text;
            borderBrush = adornedElement.Foreground;
            // AcceptsReturn lets the Return key insert a line break before KeyUp fires, which is
            // why the Return case strips it.
            _textBox = new TextBox { AcceptsReturn = true, FontSize = adornedElement.FontSize };
            _textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(TextBlock.Text))
                { Source = adornedElement, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            _textBox.KeyUp += TextBox_KeyUp;
            _textBox.Loaded += TextBox_Loaded;
            _visuals = new VisualCollection(this) { _textBox };
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            BindingExpression bindingExpr;
            switch (e.Key)
            {
                case Key.Return:
                    // Removes every CRLF, not just the one at the caret. For example, "abc"
                    // followed by Return becomes "abc\r\n", which is cut back to "abc" before
                    // being pushed to the block.
                    _textBox.Text = _textBox.Text.Replace("\r\n", string.Empty);
                    bindingExpr = _textBox.GetBindingExpression(TextBox.TextProperty);
                    if (bindingExpr != null)
                        bindingExpr.UpdateSource();
                    break;
                case Key.Escape:
                    // Setting the box to the saved text and pushing it makes the block show its
                    // text from construction time, discarding the edit.
                    _textBox.Text = textBoxText;
                    bindingExpr = _textBox.GetBindingExpression(TextBox.TextProperty);
                    if (bindingExpr != null)
                        bindingExpr.UpdateSource();
                    break;
            }
        }

        /// <summary>
        /// The collection holds only the text box, so index 0 is the only valid index.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override int VisualChildrenCount 
        {
            get { return _visuals.Count; }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The box is 50 units wider and 1.5 times taller than the block's desired size. For
            // example, a 100×20 block gives a 150×30 box. Focus is requested on every arrange
            // pass.
            _textBox.Arrange(new Rect(0, 0, _bindedTextBlock.DesiredSize.Width + 50, 
                _bindedTextBlock.DesiredSize.Height * 1.5));
            _textBox.Focus();

            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Draws the same rectangle that the text box is arranged into, so the border frames it
            // exactly.
            drawingContext.DrawRectangle(null, 
                new Pen { Brush = borderBrush, Thickness = 1 }, 
                new Rect(0, 0, _bindedTextBlock.DesiredSize.Width + 50, 
                _bindedTextBlock.DesiredSize.Height * 1.5));
        }

        /// <summary>
        /// Forwards subscriptions straight to the text box, so handlers receive the text box as
        /// sender.
        /// </summary>
        public event RoutedEventHandler TextBoxLostFocus
        {
            add
            {
                _textBox.LostFocus += value;
            }
            remove
            {
                _textBox.LostFocus -= value;
            }
        }

        public event KeyEventHandler TextBoxKeyUp
        {
            add
            {
                _textBox.KeyUp += value;
            }
            remove
            {
                _textBox.KeyUp -= value;
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // With empty text, the caret stays at index 0.
            if (!string.IsNullOrEmpty(_textBox.Text))
            {
                _textBox.CaretIndex = _textBox.Text.Length;
            }
        }
    }
}
