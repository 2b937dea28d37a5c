using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;


namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Modal dialog host. The dialog view model signals success or cancel through events, and the
	/// window's attached DialogResult records which one closed it.
	/// </summary>
	public class DialogService
	{
		/// <summary>
		/// Attached to the dialog window rather than using Window.DialogResult, so the outcome is
		/// read back after ShowDialog returns. It defaults to null when the window is closed some
		/// other way.
		/// </summary>
		public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached(
			"DialogResult", typeof(bool?), typeof(DialogService), new PropertyMetadata(default(bool?)));

		/// <summary>
		/// Gets the value of the <see cref="DialogResultProperty"/> attached property for a given dependency object.
		/// </summary>
		/// <param name="obj">The dependency object from which to get the property value.</param>
		/// <returns>The property value.</returns>
		public static bool? GetDialogResult(DependencyObject obj)
		{
			return (bool?)obj.GetValue(DialogResultProperty);
		}

		/// <summary>
		/// Sets the <see cref="DialogResultProperty"/> attached property for a given dependency object.
		/// </summary>
		/// <param name="obj">The object to which to attach the property.</param>
		/// <param name="value">The property value.</param>
		public static void SetDialogResult(DependencyObject obj, bool? value)
		{
			obj.SetValue(DialogResultProperty, value);
		}

		/// <summary>
		/// Show dialog with custom window with specified view and data context.
		/// </summary>
		public T ShowOkCancelDialog<T>(ViewModelBase<T> vm, FrameworkElement view = null,
			Action<Window> applyWndStyle = null)
			where T : class
		{
			OkCancelDialogViewModel<T> okCancelVm = new OkCancelDialogViewModel<T>(vm);
			// Without a view, the view model is wrapped in a ContentControl so a data template can
			// render it.
			FrameworkElement viewEl = view == null
				? new ContentControl {Content = vm}
				: view;

			return ShowDialog(okCancelVm, new OkCancelDialogView(viewEl), applyWndStyle);
		}

		/// <summary>
		/// Show dialog window by specified by Dialog View Model for specified view.
		/// </summary>
		/// <param name="viewModel">Dialog View Model that contains the result of the dialog.</param>
		/// <param name="applyWndStyle">Method that applies to a window an attributes (style, size, etc.)</param>
		/// <returns>Dialog result</returns>
		public T ShowDialog<T>(IDialogViewModel<T> viewModel, FrameworkElement view,
			Action<Window> applyWndStyle = null)
			where T : class
		{
			// Only OkCancelDialogViewModel gets a default view. For any other view model a null
			// view fails at the DataContext check below.
			if (view == null && viewModel is OkCancelDialogViewModel<T>)
			{
				view = new OkCancelDialogView(new ContentControl {Content = viewModel});
			}
			// A DataContext the caller already set on the view is kept. The dialog view model is
			// only used as a fallback.
			if (view.DataContext == null)
			{
				view.DataContext = viewModel;
			}
			Window wnd = new Window
			{
				Content = view,
				Style = (Style)Application.Current.FindResource("WindowDialogStyle"),
				ShowInTaskbar = false,
				Topmost = true
			}
				.SetOpenInCenterMouse()
				.ToMoveWindowByLeftMouse(true);

			// Runs after the default style, so the caller can override the style, size or
			// position.
			if (applyWndStyle != null)
			{
				applyWndStyle(wnd);
			}

			// Both handlers close the window, which ends the blocking ShowDialog call below.
			viewModel.DialogCanceled += delegate
			{
				SetDialogResult(wnd, false);
				wnd.Close();
			};
			viewModel.DialogSuccess += delegate
			{
				SetDialogResult(wnd, true);
				wnd.Close();
			};

			wnd.ShowDialog();
			// A cancel, or closing without either event, returns default(T), which is null since T
			// is a class.
			return GetDialogResult(wnd) == true
				? viewModel.DialogResult
				: default(T);
		}
	}
}
