/*
 * Opens and closes a popup of ten add buttons and plays its opening animation. On open, the panel
 * widens from half width and slides up. Then the close button, the caption and each button fade in
 * and rise one after another. A flag is set when the popup opens and cleared when the sequence
 * finishes or the popup closes part-way; while it is set, the add button ignores clicks.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Interaction logic for FilterActionAddButton.xaml
	/// </summary>
	public partial class FilterActionAddButton : UserControl
	{
		#region Constant

		/// <summary>
		/// Durations in milliseconds. ACTIONANIMATIONTIME also serves as the start delay of the
		/// first button's fade-in.
		/// </summary>
		private const int POPUPANIMATIONTIME = 100;
		private const int ACTIONANIMATIONTIME = 50;

		#endregion

		/// <summary>
		/// True from Popup_Opened until the last fade-in completes or the popup is found closed at
		/// a checkpoint. AddButton_Click refuses to toggle the popup while it is set.
		/// </summary>
		private bool openWasClosed;

		#region Public methods

		public FilterActionAddButton()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Hides everything again so the next opening starts from transparent content.
		/// </summary>
		private void Popup_Closed(object sender, EventArgs e)
		{
			this.SetPopupOpacity(0);
		}

		private void SetPopupOpacity(int value)
		{
			this.Popup.Opacity = value;
			this.CreateTextBlock.Opacity = value;
			this.CloseButton.Opacity = value;
			foreach (FrameworkElement c in this.AddButtonsGrid.Children)
				c.Opacity = 0;
		}

		private void Popup_Opened(object sender, EventArgs e)
		{
			this.openWasClosed = true;
			this.SetPopupOpacity(0);
			this.Popup.Opacity = 1;
			// The grid starts pushed down by the border height minus 20 pixels. Animating Y back
			// to 0 makes it slide up into place.
			TranslateTransform tMove = new TranslateTransform(0,
				this.RootBorder.ActualHeight - 20.0);
			TransformGroup transformGroup = new TransformGroup();
			transformGroup.Children.Add(tMove);
			// The scale is centred on the grid's middle, so going from 0.5 to 1.0 widens the grid
			// symmetrically from half width.
			ScaleTransform scaleTransform = new ScaleTransform(0.5, 1.0)
			{
				CenterX = this.RootGrid.ActualWidth / 2.0
			};
			transformGroup.Children.Add(scaleTransform);
			this.RootGrid.RenderTransform = transformGroup;
			DoubleAnimation sXAnimation = new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(ACTIONANIMATIONTIME))
			{
				EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
			};
			sXAnimation.Completed += delegate (object s2, EventArgs e2)
			{
				// If the popup closed during the 50 ms stretch, the slide and fade-ins are skipped
				// and the flag is cleared at once.
				if (this.Popup.IsOpen)
				{
					DoubleAnimation ltfAnimation = new DoubleAnimation(0,
						TimeSpan.FromMilliseconds(POPUPANIMATIONTIME))
					{
						EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
					};
					ltfAnimation.Completed += delegate (object s, EventArgs x)
					{
						// A second check after the 100 ms slide, because the popup can close in
						// between.
						if (!this.Popup.IsOpen)
						{
							this.openWasClosed = false;
							return;
						}
						// With FillBehavior.Stop the animated value is dropped at the end, so the
						// callback sets the final opacity: 1 if the popup is still open, otherwise
						// 0.
						this.CloseButton.AnimateOpacity(1.0, ACTIONANIMATIONTIME,
							new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop,
							() => this.CloseButton.Opacity = this.Popup.IsOpen ? 1 : 0, 0);
						this.CreateTextBlock.AnimateOpacity(1.0, ACTIONANIMATIONTIME,
							new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop,
							() => this.CreateTextBlock.Opacity = this.Popup.IsOpen ? 1 : 0, 0);
						// Each button starts 50 ms after the previous one and takes 100 ms. The
						// first starts at 50 ms and the tenth at 500 ms, so the sequence ends 600
						// ms after the slide.
						this.AnimateIn(this.AddButton1, POPUPANIMATIONTIME, ACTIONANIMATIONTIME);
						this.AnimateIn(this.AddButton2, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 50);
						this.AnimateIn(this.AddButton3, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 100);
						this.AnimateIn(this.AddButton4, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 150);
						this.AnimateIn(this.AddButton5, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 200);
						this.AnimateIn(this.AddButton6, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 250);
						this.AnimateIn(this.AddButton7, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 300);
						this.AnimateIn(this.AddButton8, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 350);
						this.AnimateIn(this.AddButton9, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 400);
						// Only the tenth button's completion clears the flag, because it is the
						// last to finish.
						var lastAnimation = this.AnimateIn(this.AddButton10, POPUPANIMATIONTIME, ACTIONANIMATIONTIME + 450);
						lastAnimation.Completed += delegate (object ss, EventArgs ee)
						{
							this.openWasClosed = false;
						};
					};
					tMove.BeginAnimation(TranslateTransform.YProperty, ltfAnimation);
				}
				else
					this.openWasClosed = false;
			};
			scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, sXAnimation);
		}

		/// <summary>
		/// Runs a rise and a fade-in on one element with a shared delay. It returns the fade
		/// animation so the caller can react when it completes.
		/// </summary>
		private DoubleAnimation AnimateIn(UIElement el, int animationTime, int delay)
		{
			// Fixes the final opacity after the Stop-behaviour fade ends: visible only if the
			// popup is still open.
			EventHandler onFadeInCompleted = delegate (object s, EventArgs e)
			{
				el.Opacity = Popup.IsOpen ? 1 : 0;
			};
			TranslateTransform tMove = new TranslateTransform();
			// The rise keeps its end value, leaving the element 20 pixels up until a new transform
			// replaces it on the next opening.
			DoubleAnimation lift = new DoubleAnimation(0, -20.0,
				TimeSpan.FromMilliseconds(animationTime));
			lift.BeginTime = TimeSpan.FromMilliseconds(delay);
			lift.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
			tMove.BeginAnimation(TranslateTransform.YProperty, lift);
			DoubleAnimation fadeIn = new DoubleAnimation(0, 1,
				TimeSpan.FromMilliseconds(animationTime), FillBehavior.Stop);
			fadeIn.Completed += onFadeInCompleted;
			fadeIn.BeginTime = TimeSpan.FromMilliseconds(delay);
			lift.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
			el.RenderTransform = tMove;
			el.BeginAnimation(UIElement.OpacityProperty, fadeIn);
			return fadeIn;
		}

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			// Clicks during the opening sequence are ignored; otherwise each click flips the
			// popup's open state.
			if (!this.openWasClosed)
				this.Popup.IsOpen = !this.Popup.IsOpen;
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Popup.IsOpen = false;
		}

		private void HidePopup_Click(object sender, RoutedEventArgs e)
		{
			this.Popup.IsOpen = false;
		}

		#endregion
	}
}
