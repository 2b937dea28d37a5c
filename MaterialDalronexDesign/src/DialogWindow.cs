/*
 * A dialog window whose header, message and four optional buttons (Ok, Yes, No and Cancel) come
 * from its default style. When the template is applied, the window looks up the named template
 * buttons, wires their Click events and shows only those whose Show flag is set. Ok and Yes end
 * the dialog with a true result, while No and Cancel end it with false. The buttons do nothing
 * beyond setting DialogResult.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Controls;
using System;
public class DialogWindow : Window
	{
		static DialogWindow()
		{
			// Points the default style key at this type, so WPF looks up the theme style for
			// DialogWindow rather than Window's, and that style supplies the PART_ buttons.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogWindow), new FrameworkPropertyMetadata(typeof(DialogWindow)));
		}

		public static readonly DependencyProperty HeaderProperty
		= DependencyProperty.Register("Header", typeof(Object), typeof(DialogWindow), new PropertyMetadata(null));
		public static readonly DependencyProperty MessageProperty
			= DependencyProperty.Register("Message", typeof(string), typeof(DialogWindow), new PropertyMetadata(null));
		/// <summary>
		/// All four Show flags default to false, so a dialog with none of them set shows no
		/// buttons.
		/// </summary>
		public static readonly DependencyProperty ShowOkProperty
			= DependencyProperty.Register("ShowOk", typeof(bool), typeof(DialogWindow), new PropertyMetadata(false));
		public static readonly DependencyProperty ShowYesProperty
			= DependencyProperty.Register("ShowYes", typeof(bool), typeof(DialogWindow), new PropertyMetadata(false));
		public static readonly DependencyProperty ShowCancelProperty
			= DependencyProperty.Register("ShowCancel", typeof(bool), typeof(DialogWindow), new PropertyMetadata(false));
		public static readonly DependencyProperty ShowNoProperty
			= DependencyProperty.Register("ShowNo", typeof(bool), typeof(DialogWindow), new PropertyMetadata(false));

		public object Header
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => GetValue(HeaderProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(HeaderProperty, value);
        }
		public string Message
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (string)GetValue(MessageProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(MessageProperty, value);
        }
		public bool ShowOk
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (bool)GetValue(ShowOkProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(ShowOkProperty, value);
        }
		public bool ShowYes
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (bool)GetValue(ShowYesProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(ShowYesProperty, value);
        }
		public bool ShowCancel
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (bool)GetValue(ShowCancelProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(ShowCancelProperty, value);
        }
		public bool ShowNo
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => (bool)GetValue(ShowNoProperty);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetValue(ShowNoProperty, value);
        }
		
		/// <summary>
		/// Each button accessor searches the applied template by name on every call. It returns
		/// null before a template is applied, and the cast throws if the named part is not a
		/// Button.
		/// </summary>
		public Button OkButton { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			=> (Button)GetTemplateChild("PART_OkButton");
		}
		public Button CancelButton
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			=> (Button)GetTemplateChild("PART_CancelButton");
		}
		public Button YesButton
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			=> (Button)GetTemplateChild("PART_YesButton");
		}
		public Button NoButton
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			=> (Button)GetTemplateChild("PART_NoButton");
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			// Every PART_ button must exist in the template, because a missing one makes its
			// accessor return null and this subscription throw.
			CancelButton.Click += CancelClicked;
			NoButton.Click += NoClicked;
			YesButton.Click += YesClicked;
			OkButton.Click += OkClicked;
			// Visibility is read from the Show flags only here, and the flags have no change
			// callback, so they must be set before the template is applied.
			OkButton.Visibility = ShowOk ? Visibility.Visible : Visibility.Collapsed;
			CancelButton.Visibility = ShowCancel ? Visibility.Visible : Visibility.Collapsed;
			NoButton.Visibility = ShowNo ? Visibility.Visible : Visibility.Collapsed;
			YesButton.Visibility = ShowYes ? Visibility.Visible : Visibility.Collapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void NoClicked(object sender, RoutedEventArgs e)
        {
			// Setting DialogResult closes a window opened with ShowDialog, but on a window shown
			// without ShowDialog the setter throws InvalidOperationException.
			DialogResult = false;
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelClicked(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void YesClicked(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OkClicked(object sender, RoutedEventArgs e)
        {
			DialogResult = true;
        }
	}
}
