using Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.Common
{
    /// <summary>
    /// Kind of button allowing us to pin window it displayed in.
    /// </summary>
    public class PinButton : ToggleButton
    {
        #region Declarations

        /// <summary>
        /// Whether or not we allow to unpin window.
        /// </summary>
        public static readonly DependencyProperty AllowUnpinProperty = DependencyProperty.Register("AllowUnpin", typeof(bool),
            typeof(PinButton), new PropertyMetadata(false));

        /// <summary>
        /// <see cref="AllowUnpinProperty"/>
        /// </summary>
        public bool AllowUnpin
        {
            get { return (bool)GetValue(AllowUnpinProperty); }
            set { SetValue(AllowUnpinProperty, value); }
        }

        #endregion

        /// <summary>
        /// Checking pins the window that hosts this button, if one is found.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);

            // With no parent window, the button still changes state but nothing is pinned.
            Window parWindow = this.FindParentWindow();
            if (parWindow != null)
                PinableWindowHelper.SetIsPinned(parWindow, true);

            //We should prevent this control from being unchecked here
            //if it is ment.
            if (!AllowUnpin)
                this.IsEnabled = false;
        }

        /// <summary>
        /// Only reachable when AllowUnpin is true, since otherwise checking disables the button.
        /// </summary>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);

            Window parWindow = this.FindParentWindow();
            if (parWindow != null)
                PinableWindowHelper.SetIsPinned(parWindow, false);
        }
    }
}
