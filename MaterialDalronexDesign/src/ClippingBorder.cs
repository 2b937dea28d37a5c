/*
 * Clips a border's child to a rounded rectangle that is sized to the child and rounded to sit
 * inside the border's top-left corner, so the content stays within rounded corners. The clip is
 * rebuilt on every render. When the child is replaced, the outgoing child gets back the local Clip
 * value that was recorded when it was attached.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System;
	public class ClippingBorder : Border
	{
		[MethodImpl(MethodImplOptions.NoInlining)]protected override void OnRender(DrawingContext dc)
		{
			// Runs before base rendering so the clip uses the child's latest RenderSize.
			OnApplyChildClip();
			base.OnRender(dc);
		}

		private RectangleGeometry _pClippingRectangle = new RectangleGeometry();
		private object _oldClip;
		public override UIElement Child
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => base.Child;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                if (object.ReferenceEquals(this.Child, value))
                {
                    return;
                }

				if (this.Child != null)
				{
					this.Child.SetValue(ClipProperty, this._oldClip);
				}
				if (value != null)
				{
					this._oldClip = value.ReadLocalValue(ClipProperty);
				}
				else
				{
					_oldClip = null;
				}

				base.Child = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnApplyChildClip()
		{
            if (this.Child == null)
            {
                return;
            }

			UIElement targetVisualParentReverse = this.Child;

			// The radius is the top-left corner radius minus half the left border width. For
			// example, a radius of 8 and a border of 2 give 7, and a border thicker than twice the
			// radius clamps to 0.
			this._pClippingRectangle.RadiusY = this._pClippingRectangle.RadiusX = Math.Max(0.0, CornerRadius.TopLeft - BorderThickness.Left * 0.5);
			this._pClippingRectangle.Rect = new Rect(targetVisualParentReverse.RenderSize);

			targetVisualParentReverse.Clip = this._pClippingRectangle;
		}
	}
}
