/*
 * Dialog view model holding an error title and stack trace; copying puts the stack trace on the
 * clipboard and raises IsCopied for the view.
 */
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	public class CriticalErrorDialogViewModel:ObservableObject
	{
		private string errorTitle;
		private string stackTrace;
		private bool isCopied;

		public string ErrorTitle
		{
			get { return errorTitle;}
			set {errorTitle = value;}
		}

		public string StackTrace
		{
			get { return stackTrace; }
			set { stackTrace = value; }
		}

		public ICommand CopyCommand
		{
			// A new RelayCommand is created on every read.
			get { return new RelayCommand(Copy); }
		}

		public bool IsCopied
		{
			get { return isCopied; }
			set
			{
				isCopied = value;
                RaisePropertyChanged(nameof(IsCopied));
			}
		}

		private void Copy()
		{
			Clipboard.SetText(StackTrace);
			IsCopied = true;
		}
	}
}
