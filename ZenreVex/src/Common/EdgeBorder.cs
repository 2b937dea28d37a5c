/*
 * A content control with an IsLocked flag, false by default, that bindings and styles can set. It
 * also exposes a PurchaseCommand that opens a web page in the browser.
 */
using Common;
using ZenreVex.Config;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class EdgeBorder : ContentControl
	{
		public static readonly DependencyProperty IsLockedProperty;

		public bool IsLocked
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsLockedProperty);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsLockedProperty, value);
			}
		}

		public ICommand PurchaseCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Each read builds a new command.
				return new RelayCommand((() => OnPurchase()));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnPurchase()
		{
			// The English page is chosen only when the configured language is English; any other
			// language gets the other page.
			WebBrowserHelper.OpenUrl(ConfigLanguage.I.Language == Languages.English ? "http://www.vendor.example/processing?id=4" : "http://www.vendor.example/ru/processing?id=4", LogSessions.Main);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static EdgeBorder()
		{
			// Registered in the static constructor, so the property exists before any instance's
			// IsLocked accessors call GetValue or SetValue.
			IsLockedProperty = DependencyProperty.Register("IsLocked", typeof(bool), typeof(EdgeBorder), new PropertyMetadata(false));
		}
	}
}
