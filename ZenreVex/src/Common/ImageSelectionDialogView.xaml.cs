/*
 * A user control that shows an image and lets the user replace it. ImagePath, MaxImageHeight and
 * MaxImageWidth are dependency properties, so they can be bound from the hosting view.
 * ChangeImageCommand opens a single-selection image file chooser and writes the chosen path into
 * ImagePath. Because ImagePath is a dependency property, a two-way binding carries that path back
 * to its source.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public partial class ImageSelectionDialogView : UserControl
    {
        public ImageSelectionDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered under the same name as the wrapper property, ImagePath.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register(
                nameof(ImagePath), typeof (string),
                typeof (ImageSelectionDialogView),
                new PropertyMetadata(null));

        /// <summary>
        /// The default is 0.0 rather than 0 because a dependency property's default must match its
        /// registered type, double.
        /// </summary>
        public static readonly DependencyProperty MaxImageHeightProperty =
            DependencyProperty.Register(
                nameof(MaxImageHeight), typeof (double),
                typeof (ImageSelectionDialogView),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaxImageWidthProperty =
            DependencyProperty.Register(nameof(MaxImageWidth), typeof (double),
            typeof (ImageSelectionDialogView), new PropertyMetadata(0.0));

        public string ImagePath
        {
            get { return (string) GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }

        public double MaxImageHeight
        {
            get { return (double) GetValue(MaxImageHeightProperty); }
            set { SetValue(MaxImageHeightProperty, value); }
        }

        public double MaxImageWidth
        {
            get { return (double) GetValue(MaxImageWidthProperty); }
            set { SetValue(MaxImageWidthProperty, value); }
        }

		/// <summary>
		/// Each read returns a new RelayCommand bound to ChangeImage.
		/// </summary>
		public ICommand ChangeImageCommand
		{
			get
			{
                return new RelayCommand(ChangeImage);
			}
		}

		private void ChangeImage()
		{
			// A null or empty result leaves ImagePath unchanged; if several names come back, only
			// the first is used.
			var fileNames = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);
			if (fileNames!=null && fileNames.Any())
				ImagePath = fileNames.First();
		}
    }
}
