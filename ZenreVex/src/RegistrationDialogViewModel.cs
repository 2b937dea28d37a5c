/*
 * Backs a serial-registration dialog. The register command is enabled only for input that trims to
 * a valid GUID while no check is running. Register sends that GUID to the server and awaits the
 * answer. A verified answer stores the serial, raises Registered and asks whether to restart.
 * Purchase opens the trial answer's purchase URL and is enabled only when trial info exists.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ClientServerCommon;
using Common;

namespace ZenreVex
{
  public class RegistrationDialogViewModel : ObservableObject
  {
    private Action<Guid> _registered;
    private string _lastSerialEntered;
    private string _serial;
    private bool _isVerifyingKey;

    public event Action<Guid> Registered
    {
      add
      {
        Action<Guid> action1 = this._registered;
        Action<Guid> action2;
        do
        {
          action2 = action1;
          Action<Guid> source = (Action<Guid>) Delegate.Combine(action2, value);
          action1 = Interlocked.CompareExchange<Action<Guid>>(ref this._registered, source, action2);
        }
        while (action1 != action2);
      }
      remove
      {
        Action<Guid> action1 = this._registered;
        Action<Guid> action2;
        do
        {
          action2 = action1;
          Action<Guid> source = (Action<Guid>) Delegate.Remove(action2, value);
          action1 = Interlocked.CompareExchange<Action<Guid>>(ref this._registered, source, action2);
        }
        while (action1 != action2);
      }
    }

    public string Serial
    {
      get => this._serial;
      set
      {
        this._serial = value;
        this.RaisePropertyChanged(nameof (Serial));
      }
    }

    public bool IsVerifyingKey
    {
      get => this._isVerifyingKey;
      set
      {
        this._isVerifyingKey = value;
        this.RaisePropertyChanged(nameof (IsVerifyingKey));
      }
    }

    public ICommand RegisterCommand
    {
      // Each read builds a new RelayCommand bound to Register and its enable check.
      get => (ICommand) new RelayCommand(new Action(this.Register), new Func<bool>(this.CheckIfRegisterButtonEnabled));
    }

    public ICommand PurchaseCommand
    {
      get => new RelayCommand(new Action(this.Purchase), () => LicenseProvider.TrialInfoAnswer != null);
    }

    private void Purchase() => Process.Start("explorer.exe", LicenseProvider.TrialInfoAnswer?.PurchaseUrl);

    private async void Register()
    {
      Guid guid;
      // Surrounding spaces are accepted; text that still fails to parse ends the call silently.
      if (!Guid.TryParse(this.Serial.Trim(), out guid))
        return;
      // CheckIfRegisterButtonEnabled reports false while this is true, including during the
      // awaited request.
      this.IsVerifyingKey = true;
      VerifySerialAnswer verifySerialAnswer = await Workflow.Get<EncryptedMessageSender>().RequestUntilConnectedAsync<VerifySerialAnswer>((IRequestClientPacket<VerifySerialAnswer>) new VerifySerialRequest()
      {
        Serial = guid
      }, (IConnectionObserver) null);
      this.IsVerifyingKey = false;
      // A null or unverified answer stops here, before the serial is stored or subscribers are
      // notified.
      if (verifySerialAnswer == null || !verifySerialAnswer.IsSerialVerified)
        return;
      SerialKeyProvider.SetSerialKey(guid);
      this._registered?.Invoke(guid);
      // Only a Yes answer restarts; No or Cancel keeps the application running with the new serial
      // stored.
      if (!IsRestartConfirmed())
        return;
      Process.Start("restartapp.exe");
      Common.ApplicationHelper.ShutDown();
    }

    // Outside Register's state machine, so the refused path runs without loading WPF's MessageBoxResult.
    private static bool IsRestartConfirmed() =>
      Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.MainWindow.RegistrationSuccessMsg, false) == MessageBoxResult.Yes;

    private bool CheckIfRegisterButtonEnabled()
    {
      // All three conditions must hold: the serial differs from the last one entered, it is a
      // valid GUID after trimming, and no verification is running.
      return this.Serial != this._lastSerialEntered && this.Serial.Trim().IsValidGuid() && !this.IsVerifyingKey;
    }
  }
}
