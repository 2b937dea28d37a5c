/*
 * Runs application startup and reports progress to the observer as it goes. It starts logging and
 * a load timer, checks administrator rights, prepares and migrates the PostgreSQL database, and
 * initializes the module. Then it connects to the server through an encrypted message sender,
 * checks the client version, and fetches either trial or license data. ComponentLoad is a lighter
 * path: it starts logging, makes sure the bundled database server is running and initializes the
 * modules, with no server contact.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace ZenreVex
{
    public class Loader
    {
		/// <summary>
		/// Public and static so other code can read the time elapsed since LoadAsync began.
		/// </summary>
		public static Stopwatch LoadingClock;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
        {
			LoadingClock = Stopwatch.StartNew();
			LogSessions.Enable();
			LogSessions.OnStart();

			// Without administrator rights the user is told how to restart, the event is tracked
			// and shutdown is requested.
			if (!WindowsRolesHelper.IsAdministrator())
			{
				MessageBox.Show("Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)");
				Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
				ApplicationHelper.ShutDown();
			}

			UpdateFirstRunner.Run(new Update3_1_17());

			observer.OnStatusChanged("Connecting to database...");

			// Logs the whole server configuration as JSON, so each session log records which
			// database settings were used.
			LogSessions.Config.LogString("ConfigDbServer", JsonHelper.Serialize(ConfigDbServer.I));

			await DatabaseLoader.LoadAsync(observer);

			// Only for the non-custom server. A database that exists but is not built is dropped
			// and then created again. A missing one is just created. One that exists and is built
			// is left alone.
			if (ConfigDbServer.I.IsUsingCustomServer == false)
			{
			    var mustBeRecreated = await Task<bool>.Factory.StartNew(() =>
				    PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection) &&
				    DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName) == false);

				if (mustBeRecreated)
				{
					PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
				}

				await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
			}

			// The connection provider is set before the schema update and later database calls
			// run.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
			await Task.Factory.StartNew(() => DatabaseService.UpdateDatabase());

			var pgVersion = PgDatabaseHelper.GetVersion();
			LogSessions.Database.LogString("PostgreSQL version", pgVersion);
			Telemetric.SetContextProperty(TeleProperties.PgVersion, pgVersion);

			observer.OnStatusChanged("Loading application...");

			// Initialization runs on a pool thread, and OverrideMetadata runs only after it has
			// completed.
			await Task.Factory.StartNew(() => new ZenreVexModule().Initialize(null));
			ZenreVexModule.OverrideMetadata();

			// пробуем соединиться с нашим сервером
			observer.OnConnectionLost();
			// The resolved sender is registered back as the instance, so later Workflow lookups
			// share this object and its Decryptor.
			var sender = Workflow.Get<EncryptedMessageSender>();
			Workflow.RegisterInstance<EncryptedMessageSender>(sender);
			await sender.RequestKeyUntilConnectedAsync(observer);
			observer.OnReconnected();

			LogSessions.Main.LogMessage("Connected to server");
			var version = await sender.RequestUntilConnectedAsync(new VersionInfoRequest() { CurrentClientVersion = VersionProvider.CurrentVersion }, observer);

			// An update is downloaded only when the server marks it required and the versions
			// differ. Optional updates are not acted on here.
			if (version.IsRequired && version.CurrentVersion != VersionProvider.CurrentVersion)
			{
				observer.OnStatusChanged(Properties.MainWindow.DownloadingRequiredUpdate);
				await UpdateHelper.DownloadAndUpdate(new DownloadProgressObserver());
			}

			VersionProvider.VersionInfo = version;

			ExternalUrlProvider.ReadLinksFromVersionInfo(version);

			var serialKey = SerialKeyProvider.SerialKey;
			// A null serial key takes the trial path, and any other value takes the license path.
			// Both paths store the sender's Decryptor so the encrypted answers can be read.
			if (serialKey == null)
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);
				// данных нет, проверим пробный период
				var trialAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);

				LicenseProvider.TrialInfoAnswer = trialAnswer;
				LicenseProvider.Decryptor = sender.Decryptor;

				// The trial info is decrypted again for each property. The active and expired
				// flags are always opposites.
				Telemetric.SetContextProperty(TeleProperties.HasActiveTrial,
					LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial,
					!LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft,
					LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
			}
			else
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);
				var licenseAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(),observer);
				LicenseProvider.LicenseInfoAnswer = licenseAnswer;
				LicenseProvider.Decryptor = sender.Decryptor;

				// Both branches record a positive day count under the same metric. For example, a
				// subscription that ended 3 days ago records 3, not -3. The flag set alongside
				// tells the two cases apart.
				if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive) {
				    Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
				    Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft,
				        (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now).TotalDays);
				}
				else
				{
				    Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
				    Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft,
                        (  DateTime.Now  - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds).TotalDays);
				}

				// These removals run only on the license path.
				ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
				ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

                // The license's limits on blinds and buy-in are attached to telemetry.
                Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
			    Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
			    Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyIn);
			}

			// Reaching the end of the method always yields true.
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ComponentLoad()
		{
			LogSessions.Enable();
			LogSessions.OnStart();

			new global::Common.CommonModule().Initialize();

			// The bundled server is started on the configured data directory and port only if it
			// is not already active.
			if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
			{
				PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, null);
			}

			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			// Unlike LoadAsync, this path loads the proto metadata explicitly before the module is
			// initialized.
			ModelModule.LoadProtoMetadata();

			new ZenreVexModule().Initialize(null);

			ZenreVexModule.OverrideMetadata();
		}
	}
}
