using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using LicenseServer;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace Tests.Start
{
    /// <summary>Sequential: these share the working directory's servers.txt and appoptions, and Workflow.</summary>
    [CollectionDefinition("Start", DisableParallelization = true)]
    public class StartCollection { }

    [Collection("Start")]
    public class LicenceStartTests : IDisposable
    {
        private readonly RefusingLicenseServer server = new RefusingLicenseServer();

        public LicenceStartTests()
        {
            System.Environment.SetEnvironmentVariable("DEV_MODE", "1");
            server.Start(0);
            ServersProvider.ServerInfo = new ServerInfo { ServerIp = "127.0.0.1", Port = server.Port };
            SerialKeyProvider.ClearKey();
        }

        public void Dispose() => server.Stop();

        private static async Task<EncryptedMessageSender> InitializeLicenseModuleAsync()
        {
            new LicenseModule().Initialize();
            var sender = Workflow.Get<EncryptedMessageSender>();
            Assert.Same(sender, Workflow.Get<IEncryptedMessageSender>());
            await sender.RequestKeyUntilConnectedAsync(null);
            return sender;
        }

        [Fact(Timeout = 60000)]
        public async Task LicenseModuleSender_ReadsTrialAsInactive_AndTheSubscriptionPanelShowsIt()
        {
            var sender = await InitializeLicenseModuleAsync();

            ZenreVex.LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
            ZenreVex.LicenseProvider.LicenseInfoAnswer = null;
            ZenreVex.LicenseProvider.Decryptor = sender.Decryptor;

            Assert.False(ZenreVex.LicenseProvider.TrialInfoAnswer.TrialInfo(ZenreVex.LicenseProvider.Decryptor).IsActive);
            var panel = new SubscriptionViewModel();
            Assert.True(panel.IsTrialExpired);
            Assert.False(panel.IsSubscriptionPurchasedOnce);
            Assert.Equal("NL25", panel.NLMaxLimitString);
            Assert.False(ZenreVex.LicenseProvider.IsPackPurchased("pack1"));
            Assert.False(ar.bnr.vgu(1616));
        }

        [Fact(Timeout = 60000)]
        public async Task Register_IsRefusedByTheServer_AndStoresNoSerial()
        {
            await InitializeLicenseModuleAsync();
            var vm = new RegistrationDialogViewModel { Serial = Guid.NewGuid().ToString() };
            var verified = new TaskCompletionSource<bool>();
            var registered = false;
            vm.Registered += _ => registered = true;
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(vm.IsVerifyingKey) && !vm.IsVerifyingKey)
                    verified.TrySetResult(true);
            };

            vm.RegisterCommand.Execute(null);
            await verified.Task;

            Assert.False(registered);
            Assert.Null(SerialKeyProvider.SerialKey);
            Assert.False(File.Exists("appoptions"));
        }
    }

    [Collection("Start")]
    public class StartFilesTests
    {
        public StartFilesTests() => System.Environment.SetEnvironmentVariable("DEV_MODE", "1");

        [Fact]
        public void SerialKey_RoundTripsThroughTheFile()
        {
            var key = Guid.NewGuid();
            SerialKeyProvider.SetSerialKey(key);
            SerialKeyProvider.SerialKey = null;
            Assert.Equal(key, SerialKeyProvider.SerialKey);

            SerialKeyProvider.ClearKey();
            Assert.Null(SerialKeyProvider.SerialKey);
        }

        [Fact]
        public void ServersProvider_ReadsTheFirstNonBlankLine()
        {
            var kept = File.Exists("servers.txt") ? File.ReadAllText("servers.txt") : null;
            try
            {
                File.WriteAllText("servers.txt", "\n   \n127.0.0.2:47010:47011\n127.0.0.3:1:2\n");
                ServersProvider.ServerInfo = null;
                var info = ServersProvider.ServerInfo;
                Assert.Equal("127.0.0.2", info.ServerIp);
                Assert.Equal(47010, info.Port);
                Assert.Equal(47011, info.FileRequestPort);
            }
            finally
            {
                ServersProvider.ServerInfo = null;
                if (kept == null) File.Delete("servers.txt"); else File.WriteAllText("servers.txt", kept);
            }
        }

        [Fact]
        public void ModelModule_LoadsEveryRepositoryInAnEmptyWorkingFolder()
        {
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("zv-start-").FullName;
            try
            {
                using var db = new Tests.Database.TestDatabase();
                // Developer mode makes no telemetry client; the module reports to one that sends nothing.
                ZenreVex.Telemetry.Telemetric.Main = new TelemetryClient(new TelemetryConfiguration { DisableTelemetry = true });
                new ModelModule().LoadRepositories();
                Assert.Same(Workflow.Get<MultiEntityRootFolder<Filter>>(), Assert.Single(Workflow.Get<TreesSyncManager<Filter>>().Trees));
                Assert.NotNull(Workflow.Get<IProfileForGametypeProvider>());
            }
            finally
            {
                ZenreVex.Telemetry.Telemetric.Main = null;
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void ModelModule_AnEntityTreeHoldsOnlyItsOwnFolder()
        {
            var root = ZenreVex.Config.Directories.Root;
            ZenreVex.Config.Directories.Root = Directory.CreateTempSubdirectory("zv-trees-").FullName;
            try
            {
                // Another data folder, and a report in the reports' folder. (A filter can't be written here: its model names WPF types.)
                Directory.CreateDirectory(Path.Combine(ZenreVex.Config.Directories.Root, "Config"));
                var report = new ZenreVex.RangeResearch.RangeReport { Id = 5, Name = "r", GameTypeOptionId = 7 };
                DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<ZenreVex.RangeResearch.RangeReport>());
                new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<ZenreVex.RangeResearch.RangeReport>(), report.GetFileName()), report);
                using var db = new Tests.Database.TestDatabase();
                ZenreVex.Telemetry.Telemetric.Main = new TelemetryClient(new TelemetryConfiguration { DisableTelemetry = true });
                new ModelModule().LoadRepositories();

                var tree = Workflow.Get<MultiEntityRootFolder<ZenreVex.RangeResearch.RangeReport>>();
                Assert.Equal(7, Assert.IsType<MultiEntityTreeItem<ZenreVex.RangeResearch.RangeReport>>(Assert.Single(tree.Children)).Entity.GameTypeOptionId);
                tree.CreateEntityCommand.Execute(tree);
                Assert.True(File.Exists(PathsProvider.GetAbsoluteDir<ZenreVex.RangeResearch.RangeReport>() + "\\" + tree.SelectedEntity.GetFileName()));
            }
            finally
            {
                ZenreVex.Telemetry.Telemetric.Main = null;
                ZenreVex.Config.Directories.Root = root;
            }
        }

        [Fact]
        public void VersionFile_InTheBuildOutput_CarriesTheProgramsVersion()
        {
            var version = FileVersionInfo.GetVersionInfo(Path.Combine(AppContext.BaseDirectory, "CalsaLia.exe")).ProductVersion;
            Assert.Equal(typeof(VersionProvider).Assembly.GetName().Version.ToString(), version);
        }

        [Fact]
        public void VersionProvider_ComparesAllFourParts()
        {
            VersionProvider.VersionInfo = new VersionInfo { CurrentVersion = "3.1.17.0" };
            Assert.True(VersionProvider.IsHigherOrEqual(3, 1, 17, 0));
            Assert.True(VersionProvider.IsHigherOrEqual(3, 0, 99, 9));
            Assert.False(VersionProvider.IsHigherOrEqual(3, 1, 17, 1));
            Assert.False(VersionProvider.IsHigherOrEqual(4, 0, 0, 0));
            Assert.Equal("3.1.17", VersionProvider.GetUserFriendlyVersion("3.1.17.0"));
        }

        private class Handler : IUpdateStartupHandler
        {
            public string Version { get; } = Guid.NewGuid().ToString();
            public int Runs;
            public void OnUpdatedFirstRun() => Runs++;
        }

        [Fact]
        public void UpdateFirstRunner_RunsAHandlerOnce()
        {
            var handler = new Handler();
            UpdateFirstRunner.Run(handler);
            UpdateFirstRunner.Run(handler);
            Assert.Equal(1, handler.Runs);
            Assert.True(new ConfigUpdates().Load().IsRunned(handler.Version));
        }

        private class Progress : IDownloadProgressObserver
        {
            public int Size, Received;
            public bool Started, Completed;
            public void OnDownloadStarted() => Started = true;
            public void OnDownloadSizeKnown(int bytesToDownloadCount) => Size = bytesToDownloadCount;
            public void OnBytesReceived(int bytesCount) => Received += bytesCount;
            public void OnDownloadCompleted() => Completed = true;
        }

        [Fact(Timeout = 60000)]
        public async Task UpdateHelper_DownloadsTheFileTheServerSends()
        {
            var zip = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServersProvider.ServerInfo = new ServerInfo { ServerIp = "127.0.0.1", FileRequestPort = ((IPEndPoint)listener.LocalEndpoint).Port };
            new LicenseModule().Initialize();
            object request = null;
            var serve = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    request = stream.ReadPacket();
                    stream.WriteWithLengthPrefix(zip);
                }
            });

            var progress = new Progress();
            try
            {
                await UpdateHelper.DownloadUpdateAsync(progress);
                await serve;
                Assert.Equal(Workflow.Get<global::LicenseProvider.IFingerPrintProvider>().GetFingerPrint(), Assert.IsType<LastUpdateFileRequest>(request).Header.FingerPrint);
                Assert.Equal(zip, File.ReadAllBytes("update.zip"));
                Assert.True(progress.Started && progress.Completed);
                Assert.Equal(zip.Length, progress.Size);
                Assert.Equal(zip.Length, progress.Received);
            }
            finally
            {
                listener.Stop();
                ServersProvider.ServerInfo = null;
                File.Delete("update.zip");
            }
        }

        [Fact(Timeout = 60000)]
        public async Task UpdateHelper_FailsWhenTheServerClosesBeforeTheWholeFile()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServersProvider.ServerInfo = new ServerInfo { ServerIp = "127.0.0.1", FileRequestPort = ((IPEndPoint)listener.LocalEndpoint).Port };
            new LicenseModule().Initialize();
            var serve = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    stream.ReadPacket();
                    // 5000 bytes announced, 3000 sent, then the connection closes.
                    stream.Write(BitConverter.GetBytes(5000), 0, 4);
                    stream.Write(new byte[3000], 0, 3000);
                }
            });

            var progress = new Progress();
            try
            {
                await Assert.ThrowsAsync<IOException>(() => UpdateHelper.DownloadUpdateAsync(progress));
                await serve;
                Assert.False(progress.Completed);
            }
            finally
            {
                listener.Stop();
                ServersProvider.ServerInfo = null;
                File.Delete("update.zip");
            }
        }
    }
}
