using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;
using Gurock.SmartInspect;
using LicenseServer;
using Xunit;

namespace Tests.ClientServerCommon
{
    public class LicenseProtocolTests : IDisposable
    {
        private readonly RefusingLicenseServer server = new RefusingLicenseServer();

        public LicenseProtocolTests() => server.Start(0);

        public void Dispose() => server.Stop();

        private static EncryptedMessageSender CreateSender(int port) =>
            new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", port, 0), new Session(SiAuto.Si, "test"),
                new ClientPacketHeader("fingerprint", null, null, "machine", new[] { "pack1" }), null);

        [Fact]
        public void KeyExchange_SetsSessionIdInHeader()
        {
            var sender = CreateSender(server.Port);

            Assert.True(sender.RequestKey());
            Assert.NotEqual(Guid.Empty, sender.Header.SessionId);
        }

        [Fact]
        public void EncryptedRequest_RoundTripsTheParsedTitle()
        {
            var sender = CreateSender(server.Port);
            sender.RequestKey();

            var data = sender.Request(new TableTitleDataRequest { RoomId = 10, TableTitle = "Aludra II - $0.05/$0.10 USD - Pot Limit Omaha - Logged In as hero" });

            Assert.Equal("Aludra II", data.TableName);
            Assert.Equal(0.10, data.BBAmount, 6);
            Assert.True(data.IsOmaha && data.IsPotLimit && !data.IsLimit && !data.IsTourney);
        }

        [Fact]
        public async Task LoaderSequence_ReadsTrialAndSubscriptionAsInactive()
        {
            var sender = CreateSender(server.Port);
            await sender.RequestKeyUntilConnectedAsync(null);

            var version = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "3.1.17.0" }, null);
            var trial = (await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null)).TrialInfo(sender.Decryptor);
            var license = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), null);
            var subscription = license.SubscriptionInfo(sender.Decryptor);

            Assert.False(version.IsRequired);
            Assert.Equal(3, CalsaLiaVersionInfo.Parse(version.CurrentVersion).FirstVersionNumber);
            Assert.False(trial.IsActive);
            Assert.Equal(0, trial.DaysLeft);
            Assert.False(subscription.IsActive);
            Assert.True(subscription.DateEnds < DateTime.Now);
            Assert.Empty(license.PurchasedPacksInfo(sender.Decryptor).GetActivePacksIds());
            Assert.False(sender.Request(new VerifySerialRequest { Serial = Guid.NewGuid() }).IsSerialVerified);
        }

        [Fact]
        public void TamperedAnswer_FailsVerification()
        {
            var serverKey = new RSACryptoServiceProvider();
            var clientKey = new RSACryptoServiceProvider();
            var packet = EncryptedPacket.Encrypt(new VerifySerialAnswer { IsSerialVerified = false }, Guid.NewGuid(), clientKey, null);
            packet.Sign(serverKey);

            var forged = EncryptedPacket.Encrypt(new VerifySerialAnswer { IsSerialVerified = true }, packet.SessionId, clientKey, null);
            forged.Signature = packet.Signature;

            Assert.True(packet.Verify(serverKey));
            Assert.False(forged.Verify(serverKey));
            Assert.False(packet.Verify(clientKey));
        }

        [Fact]
        public async Task NoServer_ReportsLostConnectionThenReconnects()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var observer = new Observer();
            var sender = CreateSender(port);

            var keyTask = sender.RequestKeyUntilConnectedAsync(observer);
            var lost = await Task.WhenAny(observer.Lost.Task, Task.Delay(TimeSpan.FromSeconds(20))) == observer.Lost.Task;
            var late = new RefusingLicenseServer();
            late.Start(port);
            try
            {
                var reconnected = await Task.WhenAny(keyTask, Task.Delay(TimeSpan.FromSeconds(20))) == keyTask;

                Assert.True(lost);
                Assert.True(reconnected);
                Assert.True(observer.Reconnected);
                Assert.NotEqual(Guid.Empty, sender.Header.SessionId);
            }
            finally
            {
                late.Stop();
            }
        }

        private class Observer : IConnectionObserver
        {
            public readonly TaskCompletionSource<bool> Lost = new TaskCompletionSource<bool>();
            public bool Reconnected;
            public void OnConnectionLost() => Lost.TrySetResult(true);
            public void OnReconnected() => Reconnected = true;
        }
    }
}
