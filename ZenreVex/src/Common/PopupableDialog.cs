/*
 * A templated control whose template must supply a Popup named PART_Popup and a ToggleButton named
 * PART_ToggleButton. IsExpanded is set true when the toggle is checked, and false when it is
 * unchecked or the popup closes. Content for the collapsed and expanded states, a vertical offset
 * and a highlight flag are dependency properties for the template to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.Common
{
    public class PopupableDialog : Control
    {
        #region Fields
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));
        public static readonly DependencyProperty ContractContentProperty = DependencyProperty.Register("ContractContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
        public static readonly DependencyProperty ExpandedContentProperty = DependencyProperty.Register("ExpandedContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to 4 units.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(PopupableDialog), new PropertyMetadata(4D));
        public static readonly DependencyProperty IsHighLightedProperty = DependencyProperty.Register("IsHighLighted", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));
        #endregion

        #region Properties
        /// <summary>
        /// Looked up again on each access. It returns null when the template has no part with this
        /// name and type, and OnApplyTemplate depends on both parts being present.
        /// </summary>
        Popup Popup => GetTemplateChild("PART_Popup") as Popup;

        ToggleButton ToggleButton => GetTemplateChild("PART_ToggleButton") as ToggleButton;

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public object ContractContent
        {
            get => GetValue(ContractContentProperty);
            set => SetValue(ContractContentProperty, value);
        }

        public object ExpandedContent
        {
            get => GetValue(ExpandedContentProperty);
            set => SetValue(ExpandedContentProperty, value);
        }

        public double VerticalOffset
        {
            get => (double)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }
        
        public bool IsHighLighted
        {
            get => (bool)GetValue(IsHighLightedProperty);
            set => SetValue(IsHighLightedProperty, value);
        }
        #endregion

        #region Events
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A popup that closes by itself, for example on a click outside it, still resets
            // IsExpanded. The handlers here only write IsExpanded and never read it back into the
            // parts.
            Popup.Closed += (o, e) => IsExpanded = false;
            ToggleButton.Checked += (o, e) => IsExpanded = true;
            ToggleButton.Unchecked += (o, e) => IsExpanded = false;
        }
        #endregion
    }
}
