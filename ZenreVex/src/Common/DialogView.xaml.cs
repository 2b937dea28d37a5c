/*
 * A ContentControl with an extra DialogContent dependency property, defaulting to null, so a
 * dialog can carry a FrameworkElement separate from its Content that derived views or templates
 * can bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Dialog view
    /// </summary>
    public class DialogView : ContentControl
    {
        /// <summary>
        /// Dialog content
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));

        /// <summary>
        /// Dialog content
        /// </summary>
        public FrameworkElement DialogContent
        {
            get => (FrameworkElement) GetValue(DialogContentProperty);
	        set => SetValue(DialogContentProperty, value);
        }
    }
}
