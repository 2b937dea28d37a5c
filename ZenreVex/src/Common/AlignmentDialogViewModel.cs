/*
 * Keeps a two-axis WPF alignment and a three-by-three grid of boolean flags in step, so a dialog
 * can bind one flag per cell and also read or set the alignment as a vertical and horizontal pair.
 * Setting SelectedVerticalAlignment or SelectedHorizontalAlignment rebuilds the flags through
 * UpdateFlags. Changing a flag property runs the class's own PropertyChanged handler, which reads
 * the pair back from the flags and assigns it. Both paths raise PreviewAlignmentChanged before the
 * change and AlignmentChanged after it. A pair that matches no cell, such as one containing
 * Stretch, leaves every flag false and reads back as Stretch.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// AlignmentWindow view model
    /// </summary>
    public class AlignmentDialogViewModel : ObservableObject
    {		
        /// <summary>
        /// Aligment changed event
        /// </summary>
		public event EventHandler AlignmentChanged;
        
        /// <summary>
        /// Preview alignment changed event
        /// </summary>
		public event EventHandler PreviewAlignmentChanged;

		/// <summary>
		/// Subscribes to its own notifications so that a flag changed from a binding flows back
		/// into the selected alignment pair.
		/// </summary>
		public AlignmentDialogViewModel()
		{
			PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Chains to the default constructor first, so the subscription is already in place when
		/// SetAlignment changes the flags.
		/// </summary>
		public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal) : this()
		{
			SetAlignment(vertical, horizontal);
		}
		
		/// <summary>
        /// Property changed handler 
        /// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
			// Only the nine flag properties pass this filter. The check is ordinal and
			// case-sensitive, so the SelectedVerticalAlignment and SelectedHorizontalAlignment
			// names, which the setters announce, do not get past it.
			if(!e.PropertyName.Contains("Is"))
                return;

            // Skips the update when the change left no flag set, for example when a flag is turned
            // off before another is turned on.
            if (PositionWasChanged())
            {
                // This path passes null as sender, while the property setters pass this.
                PreviewAlignmentChanged?.Invoke(null, EventArgs.Empty);
                // Each setter re-runs UpdateFlags and raises both events, so it is only assigned
                // when the value differs.
                // Both are read before either setter runs: the vertical setter rebuilds the flags
                // with the old horizontal value, which would otherwise be read back here.
                var vertical = GetVerticalAlignment();
                var horizontal = GetHorizontalAlignment();
                // The setter's UpdateFlags sets one flag through its property, which can run this
                // handler again. The backing fields are already updated by then, so these
                // comparisons are equal in the nested run and the recursion stops.
                if (SelectedVerticalAlignment != vertical)
                    SelectedVerticalAlignment = vertical;

                if (SelectedHorizontalAlignment != horizontal)
                    SelectedHorizontalAlignment = horizontal;

                // Raised even when neither setter ran because the pair already matched the flags.
                AlignmentChanged?.Invoke(null, EventArgs.Empty);


            }

        }

        /// <summary>
        /// Selects new alignment
        /// </summary>
        /// <param name="vertical"></param>
        /// <param name="horizontal"></param>
		public void SetAlignment(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // Goes through the flags and reads back, so a pair with no cell, such as (Stretch,
            // Left), ends with both selected values set to Stretch.
            UpdateFlags(vertical, horizontal);
            SelectedVerticalAlignment = GetVerticalAlignment();
            SelectedHorizontalAlignment = GetHorizontalAlignment();
        }

        /// <summary>
        /// Updates alignment flags
        /// </summary>
        /// <param name="vertical"></param>
        /// <param name="horizontal"></param>
		public void UpdateFlags(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // SetAll writes the backing fields, so the flags cleared here raise no change
            // notification; only the one flag set below through its property is announced. If no
            // pair matches, as with any Stretch value, all nine stay false.
            SetAll(false);
            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Left)
            {
                IsTopLeft = true;
                return;
            }
            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Center)
            {
                IsTopCenter = true;
                return;
            }
            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Right)
            {
                IsTopRight = true;
                return;
            }
            if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Left)
            {
                IsCenterLeft = true;
                return;
            }
            if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Center)
            {
                IsCenterCenter = true;
                return;
            }
            if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Right)
            {
                IsCenterRight = true;
                return;
            }
            if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Left)
            {
                IsBottomLeft = true;
                return;
            }
            if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Center)
            {
                IsBottomCenter = true;
                return;
            }
            if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Right)
            {
                IsBottomRight = true;
                return;
            }
        }

        /// <summary>
        /// Returns horizontal alignment for new position
        /// </summary>
        /// <returns></returns>
		public HorizontalAlignment GetHorizontalAlignment()
        {
            // Returns the column of the first set flag, checked Left, Center, Right, and Stretch
            // when no flag is set. If two flags are true at once, e.g. IsCenterCenter and
            // IsTopLeft, Left wins.
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
                return HorizontalAlignment.Left;

            if (IsTopCenter || IsCenterCenter || IsBottomCenter)
                return HorizontalAlignment.Center;

            if (IsTopRight || IsCenterRight || IsBottomRight)
                return HorizontalAlignment.Right;

            return HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Return vertical alignment for new position
        /// </summary>
        /// <returns></returns>
		public VerticalAlignment GetVerticalAlignment()
        {
            // Same scheme by row, checked Top, Center, Bottom. IsCenterCenter together with
            // IsTopLeft gives Top.
            if (IsTopLeft || IsTopCenter || IsTopRight)
                return VerticalAlignment.Top;

            if (IsCenterLeft || IsCenterCenter || IsCenterRight)
                return VerticalAlignment.Center;

            if (IsBottomLeft || IsBottomCenter || IsBottomRight)
                return VerticalAlignment.Bottom;

            return VerticalAlignment.Stretch;
        }

        /// <summary>
        /// Vertical alignment 
        /// </summary>
		private VerticalAlignment selectedVerticalAlignment;

		public VerticalAlignment SelectedVerticalAlignment
		{
			get => selectedVerticalAlignment;
			set
			{
				// Preview is raised before the field changes and AlignmentChanged after the flags
				// are rebuilt. The rebuild pairs the new value with the current horizontal one, so
				// assigning Top while horizontal is Right sets only IsTopRight.
				PreviewAlignmentChanged?.Invoke(this, EventArgs.Empty);
				selectedVerticalAlignment = value;
				UpdateFlags(value, SelectedHorizontalAlignment);
				AlignmentChanged?.Invoke(this, EventArgs.Empty);
				RaisePropertyChanged("SelectedVerticalAlignment");
            }
		}

        /// <summary>
        /// Horizontal aligment
        /// </summary>
		private HorizontalAlignment	selectedHorizontalAlignment;

		public HorizontalAlignment SelectedHorizontalAlignment
		{
			get => selectedHorizontalAlignment;
			set
			{
				// Mirrors the vertical setter; the rebuild keeps the current vertical value.
				PreviewAlignmentChanged?.Invoke(this, EventArgs.Empty);
				selectedHorizontalAlignment = value;
				UpdateFlags(SelectedVerticalAlignment, value);
				AlignmentChanged?.Invoke(this, EventArgs.Empty);
				RaisePropertyChanged("SelectedHorizontalAlignment");
            }
		}

        /// <summary>
        /// Top left alignment flag
        /// </summary>
		private bool isTopLeft;

		public bool IsTopLeft
		{
			get => isTopLeft;
			set
			{
				// Flag setters store and announce without clearing the other flags or touching the
				// selected pair; that sync happens in OnPropertyChanged.
				isTopLeft = value;
				RaisePropertyChanged("IsTopLeft");
			}
		}

        /// <summary>
        /// Top center alignment flag
        /// </summary>
		private bool isTopCenter;

		public bool IsTopCenter
        {
	        get => isTopCenter;
	        set
            {
		        isTopCenter = value;
                RaisePropertyChanged("IsTopCenter");
	        }
        }

        /// <summary>
        /// Top right alignment flag
        /// </summary>
		private bool isTopRight;

		public bool IsTopRight
        {
	        get => isTopRight;
	        set
            {
		        isTopRight = value;
                RaisePropertyChanged("IsTopRight");
	        }
        }

        /// <summary>
        /// Center left alignment flag
        /// </summary>
		private bool isCenterLeft;

		public bool IsCenterLeft
        {
	        get => isCenterLeft;
	        set
            {
		        isCenterLeft = value;
                RaisePropertyChanged("IsCenterLeft");
	        }
        }

        /// <summary>
        /// Center center alignment flag
        /// </summary>
		private bool isCenterCenter;

		public bool IsCenterCenter
        {
	        get => isCenterCenter;
	        set
            {
		        isCenterCenter = value;
                RaisePropertyChanged("IsCenterCenter");
	        }
        }

        /// <summary>
        /// Center right alignment flag
        /// </summary>
		private bool isCenterRight;

		public bool IsCenterRight
        {
	        get => isCenterRight;
	        set
            {
		        isCenterRight = value;
                RaisePropertyChanged("IsCenterRight");
	        }
        }

        /// <summary>
        /// Bottom left alignment flag
        /// </summary>
		private bool isBottomLeft;

		public bool IsBottomLeft
        {
	        get => isBottomLeft;
	        set
            {
		        isBottomLeft = value;
                RaisePropertyChanged("IsBottomLeft");
	        }
        }

        /// <summary>
        /// Bottom center flag
        /// </summary>
		private bool isBottomCenter;

		public bool IsBottomCenter
        {
	        get => isBottomCenter;
	        set
            {
		        isBottomCenter = value;
                RaisePropertyChanged("IsBottomCenter");
	        }
        }

        /// <summary>
        /// Bottom right alignment flag
        /// </summary>
		private bool isBottomRight;

		public bool IsBottomRight
        {
	        get => isBottomRight;
	        set
            {
		        isBottomRight = value;
                RaisePropertyChanged("IsBottomRight");
	        }
        }

        /// <summary>
        /// Sets all alignment flags to sepecified value
        /// </summary>
        /// <param name="value"></param>
		private void SetAll(bool value)
        {
            // Fields, not properties, are written, so clearing does not run OnPropertyChanged once
            // per flag.
            isTopLeft = value;
            isTopCenter = value;
            isTopRight = value;
            isCenterLeft = value;
            isCenterCenter = value;
            isCenterRight = value;
            isBottomLeft = value;
            isBottomCenter = value;
            isBottomRight = value;
        }

        /// <summary>
        /// Returns new position changed flag
        /// </summary>
        /// <returns></returns>
		private bool PositionWasChanged()
        {
            // True when any of the nine flags is set; the order of the checks does not change the
            // result.
            if (IsBottomLeft || IsBottomCenter)
                return true;

            if (IsTopLeft)
                return true;

            if (IsTopCenter || IsTopRight ||
                IsCenterLeft || IsCenterCenter || IsCenterRight)
                return true;

            return IsBottomRight;
        }
	}
}
