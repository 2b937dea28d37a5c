using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using LicenseProvider;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ZenreVex
{
	public class SubscriptionViewModel : ObservableObject
	{
		private int _daysSubscriptionLeft;
		private int _daysTrialLeft;

		private bool _isTrialActive;
		private bool _isTrialExpired;
		private bool _isSubscriptionActive;
		private bool _isSubscriptionExpired;
		private bool _isSubscriptionPurchasedOnce;

		private string _nLMaxLimitString;
		private string _limMaxLimitString;
		private string _tourneyMaxLimitString;

		public int DaysSubscriptionLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _daysSubscriptionLeft;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_daysSubscriptionLeft = value;
				RaisePropertyChanged(nameof(DaysSubscriptionLeft));
			}
		}

		public int DaysTrialLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _daysTrialLeft;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_daysTrialLeft = value;
				RaisePropertyChanged(nameof(DaysTrialLeft));
			}
		}

		public bool IsTrialActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isTrialActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isTrialActive = value;
				RaisePropertyChanged(nameof(IsTrialActive));
			}
		}

		public bool IsTrialExpired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isTrialExpired;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isTrialExpired = value;
				RaisePropertyChanged(nameof(IsTrialExpired));
			}
		}

		public bool IsSubscriptionActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isSubscriptionActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionActive = value;
				RaisePropertyChanged(nameof(IsSubscriptionActive));
			}
		}

		public bool IsSubscriptionExpired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isSubscriptionExpired;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionExpired = value;
				RaisePropertyChanged(nameof(IsSubscriptionExpired));
			}
		}

		public bool IsSubscriptionPurchasedOnce
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isSubscriptionPurchasedOnce;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSubscriptionPurchasedOnce = value;
				RaisePropertyChanged(nameof(IsSubscriptionPurchasedOnce));
			}
		}

		public string NLMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _nLMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_nLMaxLimitString = value;
				RaisePropertyChanged(nameof(NLMaxLimitString));
			}
		}

		public string LimMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _limMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_limMaxLimitString = value;
				RaisePropertyChanged(nameof(LimMaxLimitString));
			}
		}

		public string TourneyMaxLimitString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _tourneyMaxLimitString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tourneyMaxLimitString = value;
				RaisePropertyChanged(nameof(TourneyMaxLimitString));
			}
		}

		bool _isAllLimitsAvailable;

		public bool IsAllLimitsAvailable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isAllLimitsAvailable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isAllLimitsAvailable = value;
				RaisePropertyChanged(nameof(IsAllLimitsAvailable));
			}
		}

		/// <summary>Shows the licence state Loader received; a trial counts as ending DaysLeft days from now.</summary>
		public SubscriptionViewModel()
		{
			InitCommands();
			var trial = LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
			UpdateSubscriptionInfo(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor),
				trial != null && trial.IsActive ? DateTime.Now.AddDays(trial.DaysLeft) : DateTime.MinValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateSubscriptionInfo(SubscriptionInfo subscriptionInfo, DateTime trialEndDate)
		{
			IsSubscriptionActive = subscriptionInfo != null && subscriptionInfo.DateEnds >= DateTime.Now;
			IsSubscriptionExpired = !IsSubscriptionActive && subscriptionInfo != null && subscriptionInfo.DateEnds < DateTime.Now;
			IsSubscriptionPurchasedOnce = (IsSubscriptionActive || IsSubscriptionExpired);
			DaysSubscriptionLeft = IsSubscriptionActive ? (int)(subscriptionInfo.DateEnds - DateTime.Now).TotalDays + 1 : 0;

			IsTrialActive = trialEndDate >= DateTime.Now;
			IsTrialExpired = !IsTrialActive;
			DaysTrialLeft = IsTrialActive ? (int)(trialEndDate - DateTime.Now).TotalDays + 1 : 0;

			if (IsSubscriptionActive || IsSubscriptionExpired)
			{
				if (subscriptionInfo.NlCashMaxBb == int.MaxValue)
				{
					IsAllLimitsAvailable = true;
					return;
				}

				NLMaxLimitString = "NL" + subscriptionInfo.NlCashMaxBb;
				LimMaxLimitString = $"Lim {Math.Round(subscriptionInfo.LimCashMaxBb * 2d / 200, 2)}/{Math.Round(subscriptionInfo.LimCashMaxBb * 2d / 100, 2)}";
				TourneyMaxLimitString = $"{Math.Round(subscriptionInfo.MaxBuyIn / (double)100, 2)}$ tournaments";
				return;
			}

			if (IsTrialActive)
			{
				IsAllLimitsAvailable = true;
				return;
			}

			NLMaxLimitString = "NL25";
			LimMaxLimitString = "Lim 1/2";
			TourneyMaxLimitString = $"9$ tournaments";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitCommands()
		{
			ChangePlanCommand = new RelayCommand(ChangePlanExecute, CanSubscriptionCommand);
			AddDaysCommand = new RelayCommand(AddDaysExecute, CanSubscriptionExistsCommand);
			PurchaseCommand = new RelayCommand(PurchaseExecute, CanPurchaseCommand);
		}

		private ICommand _changePlanCommand;
		private ICommand _addDaysCommand;
		private ICommand _purchaseCommand;

		public ICommand ChangePlanCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _changePlanCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _changePlanCommand = value; }
		}

		public ICommand AddDaysCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _addDaysCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _addDaysCommand = value; }
		}

		public ICommand PurchaseCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _purchaseCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _purchaseCommand = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangePlanExecute()
		{
			try
			{
				Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ChangeSubscriptionPlanUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddDaysExecute()
		{
			try
			{
				Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ExtendSubscriptionUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PurchaseExecute()
		{
			try
			{
				Process.Start("explorer.exe", LicenseProvider.TrialInfoAnswer.PurchaseUrl);
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanSubscriptionCommand()
		{
			return IsSubscriptionActive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanSubscriptionExistsCommand()
		{
			return IsSubscriptionActive || IsSubscriptionExpired;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanPurchaseCommand()
		{
			return !IsSubscriptionPurchasedOnce;
		}
	}
}
