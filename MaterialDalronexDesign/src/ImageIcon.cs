/*
 * A Button whose default style is keyed to its own type, carrying an image Source, a Fill brush
 * and an OpacityBrush. Setting Source runs SourceChanged, which writes an ImageBrush over that
 * image into OpacityBrush, while Fill is kept as given.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

public class ImageIcon : Button
    {
		static ImageIcon()
		{
			// Without this override the control would take the style keyed to Button rather than
			// one keyed to ImageIcon.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageIcon), new FrameworkPropertyMetadata(typeof(ImageIcon)));
		}

		/// <summary>
		/// With a null default the callback does not run for the default alone, so OpacityBrush
		/// stays null until Source is first set.
		/// </summary>
		public static readonly DependencyProperty SourceProperty
				= DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImageIcon), new PropertyMetadata(null, SourceChanged));
		public static readonly DependencyProperty OpacityBrushProperty
				= DependencyProperty.Register("OpacityBrush", typeof(Brush), typeof(ImageIcon), new PropertyMetadata(null));
		/// <summary>
		/// Fill has no change callback, so setting it changes nothing else in this class.
		/// </summary>
		public static readonly DependencyProperty FillProperty
				= DependencyProperty.Register("Fill", typeof(Brush), typeof(ImageIcon), new PropertyMetadata(null));
		public ImageSource Source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (ImageSource)GetValue(SourceProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(SourceProperty, value);
		}
		/// <summary>
		/// OpacityBrush is derived from Source. A value set directly is replaced the next time
		/// Source changes. A null Source still gives an ImageBrush, with no image.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            // A new ImageBrush is made on each change, so a brush read earlier from OpacityBrush
            // keeps the earlier image.
            d.SetValue(OpacityBrushProperty,new ImageBrush((ImageSource)d.GetValue(SourceProperty)));
		}
		public Brush OpacityBrush
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (Brush)GetValue(OpacityBrushProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(OpacityBrushProperty, value);
		}
		public Brush Fill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (Brush)GetValue(FillProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(FillProperty, value);
		}
    }
}
