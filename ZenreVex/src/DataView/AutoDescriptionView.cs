/*
 * Hosts a filter's description view and keeps it current after the filter is saved. On
 * initialization it sets the content and subscribes to filter-save events. A save of the same
 * filter only sets a flag. The next Loaded event then rebuilds the content.
 */
namespace ZenreVex.DataView
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Common;
    using static global::Common.Workflow;
    using Model;

    public class AutoDescriptionView : ContentControl
    {
        private readonly Filter viewModel;
        /// <summary>
        /// Set by Updater and cleared on every Loaded, so one rebuild covers any number of saves
        /// made in between.
        /// </summary>
        private bool isUpdated;

        public AutoDescriptionView(Filter viewModel)
        {
            this.viewModel = viewModel;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // With a null view model the control subscribes to nothing and keeps empty content.
            if (this.viewModel != null)
            {
                EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(this.Updater);
                this.Content = this.viewModel.GetDescriptionView();
                this.Loaded += this.OnLoaded;
            }
        }

        private void Updater(Filter obj)
        {
            if (obj.Id == this.viewModel.Id)
            {
                this.isUpdated = true;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (this.isUpdated)
            {
                this.Content = this.viewModel.GetDescriptionView();
            }

            // Cleared even when no rebuild happened, so each Loaded starts from a clean state.
            this.isUpdated = false;
        }
    }
}
