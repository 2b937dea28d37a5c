/*
 * Shows a live badge preview: whenever the DataContext changes, it subscribes to change
 * notifications from the badge view model, its FontOptions and its Border. Each notification
 * rebuilds the whole preview, so there is no partial update path.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace ZenreVex.Common
{
    public partial class BadgePreviewView : UserControl
    {
        public BadgePreviewView()
        {
            InitializeComponent();
            DataContextChanged += ViewSizeChanged;
        }

        private BadgeViewModel viewModel => DataContext.Cast<BadgeViewModel>();

        /// <summary>
        /// Runs on DataContextChanged. It hooks all three notification sources on the new view
        /// model, then builds the first preview.
        /// </summary>
        private void ViewSizeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            viewModel.PropertyChanged += OnBadgeViewModelOnPropertyChanged;
            viewModel.FontOptions.PropertyChanged += FontSettingsChanged;
            viewModel.Border.PropertyChanged += ControlPreviewChanged;
            CreateView();
        }

        private void CreateView()
        {
            // Replaces RootBorder's child with a freshly built BadgeViewLogical root view rather
            // than updating the existing one.
            RootBorder.Child = new BadgeViewLogical(viewModel.GetModel(viewModel.Model.CloneByProto())).GetRootView();
        }

        private void OnBadgeViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CreateView();
        }

        private void FontSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            CreateView();
        }

        private void ControlPreviewChanged(object sender, PropertyChangedEventArgs e)
        {
            CreateView();
        }
    }
}
