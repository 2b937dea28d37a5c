/*
 * A borderless, top-most window with no taskbar entry and no resizing, whose template may supply
 * its own close button. The constructor sets the chrome and sizing, then places the window. Once
 * the template is applied, a part named PART_CloseButton, if the template has one, gets its Click
 * wired to close the window. TitleHoveredElementsBackgroundBrush is a brush held for the template
 * and defaults to null.
 */
using Common;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Stylish popup window without any system controls.
    /// Based on http://www.codeproject.com/Articles/331527/Creating-modern-custom-window-in-WPF4
    /// </summary>
    public class PopupWindow : Window
    {
        #region Dependency Properties

        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty = DependencyProperty.Register("TitleHoveredElementsBackgroundBrush",
                                                                                             typeof(Brush),
                                                                                             typeof(PopupWindow),
                                                                                             new PropertyMetadata(null));

        public Brush TitleHoveredElementsBackgroundBrush
        {
            get { return (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty); }
            set { SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        }

        #endregion

        /// <summary>A borderless top-most window sized to its content that opens beside the mouse, offset by (dx, dy) and kept on the monitor.</summary>
        public PopupWindow(double dx, double dy)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Placement comes last, after SizeToContent is set, and passes dx and dy through
            // unchanged.
            this.SetOpenToFitWorkingArea(dx, dy);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GetTemplateChild returns null when the applied template has no part with this name,
            // so a template without a close button still works; the window just gets no close
            // handler.
            var closeButton = GetTemplateChild("PART_CloseButton");
            if (closeButton != null)
                closeButton.Cast<Button>().Click += btnClose_Click;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
