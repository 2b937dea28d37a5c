/*
 * Shows the description of a display-options model inside a ToolTip. Initial content is built only
 * when the model is not in its default state. Later, a Loaded event rebuilds the content when
 * RequiresUpdate is set. DisplayOptionsVeiwModel must be assigned before initialization, as the
 * converter does.
 */
namespace ZenreVex.DataView
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using global::Common;
    using PopupHudEditor;

    public class DisplayOptionsDescriptionView : ContentControl
    {
        private DisplayOptionsViewModel displayOptionsVeiwModel;

        public DisplayOptionsViewModel DisplayOptionsVeiwModel
        {
            get { return this.displayOptionsVeiwModel; }
            set { this.displayOptionsVeiwModel = value; }
        }

        /// <summary>
        /// Set through OnMouseEnterTrained or from outside. It is reset once the content is
        /// rebuilt.
        /// </summary>
        public bool RequiresUpdate;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.Loaded += this.OnLoaded;

            // Treats the parent as a ToolTip, so this control is meant to be placed directly as
            // tooltip content.
            this.Parent.Cast<ToolTip>().Opened += this.OnOpened;

            // A default model leaves Content empty here. A later flagged Loaded event can still
            // fill it.
            if (!this.DisplayOptionsVeiwModel.GetModel().IsDefault())
            {
                this.Content = this.DisplayOptionsVeiwModel.GetModel().GetDescriptionView();
            }
        }
        
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (this.RequiresUpdate)
            {
                this.Content = this.DisplayOptionsVeiwModel.GetModel().GetDescriptionView();
                this.RequiresUpdate = false;
            }
        }

        private void OnOpened(object sender, RoutedEventArgs routedEventArgs)
        {
        }

        private void OnMouseEnter(object sender, ToolTipEventArgs toolTipEventArgs)
        {
        }

        /// <summary>
        /// Only raises the flag; the rebuild itself waits for the next Loaded event.
        /// </summary>
        private void OnMouseEnterTrained()
        {
            this.RequiresUpdate = true;
        }
    }
}
