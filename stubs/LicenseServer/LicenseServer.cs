// Stand-in for the maker's licence server (the far end of ClientServerCommon's EncryptedMessageSender).
// It answers every request with a well-formed refusal: no trial, subscription, serial or pack is ever active.
using ClientServerCommon;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace LicenseServer
{
    public class RefusingLicenseServer
    {
        public const int DefaultPort = 47010;

        private readonly ConcurrentDictionary<Guid, (RSA client, RSACryptoServiceProvider server)> sessions = new();
        private TcpListener listener;

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            var server = new RefusingLicenseServer();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
            Console.WriteLine($"Licence stand-in listening on 127.0.0.1:{server.Port}. Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1; port 0 picks a free one (see <see cref="Port"/>).</summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public void Stop() => listener.Stop();

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    while (true)
                    {
                        var packet = stream.ReadPacket();
                        if (packet is LastUpdateFileRequest)
                        {
                            stream.Write(BitConverter.GetBytes(0), 0, 4); // no update file
                            continue;
                        }
                        var answer = Answer(packet);
                        if (answer == null)
                            return;
                        stream.WritePacket(answer);
                    }
                }
                catch (Exception)
                {
                    // The client closed the connection or sent something unreadable.
                }
            }
        }

        private SignedPacket Answer(object packet)
        {
            if (packet is AssymetricOpenedKeyRequest keyRequest)
            {
                var clientKey = AssymetricCryptHelper.GetPublicCryptor(keyRequest.Key);
                if (!keyRequest.Verify(clientKey))
                    return null;
                var serverKey = new RSACryptoServiceProvider();
                var sessionId = Guid.NewGuid();
                sessions[sessionId] = (clientKey, serverKey);
                return new AssymetricOpenedKeyAnswer { Key = AssymetricCryptHelper.ExportPublicKey(serverKey), SessionId = sessionId }.Sign(serverKey);
            }

            if (packet is not EncryptedPacket encrypted || !sessions.TryGetValue(encrypted.SessionId, out var keys) || !encrypted.Verify(keys.client))
                return null;

            var data = encrypted.DecryptData(keys.server, null);
            object answer = data switch
            {
                VersionInfoRequest r => new VersionInfo { CurrentVersion = IsVersion(r.CurrentClientVersion) ? r.CurrentClientVersion : "0.0.0.0", IsRequired = false },
                TrialInfoRequest => new TrialInfoAnswer { Info = ForClient(new TrialInfo { IsActive = false, DaysLeft = 0 }, encrypted.SessionId, keys.client) },
                LicenseInfoRequest => new LicenseInfoAnswer
                {
                    Subscription = ForClient(new SubscriptionInfo { IsActive = false, DateEnds = DateTime.Today.AddDays(-1), NlCashMaxBb = 25, LimCashMaxBb = 200, MaxBuyIn = 1300 }, encrypted.SessionId, keys.client),
                    Packs = ForClient(new PurchasedPacksInfo(), encrypted.SessionId, keys.client)
                },
                VerifySerialRequest => new VerifySerialAnswer { IsSerialVerified = false },
                TableTitleDataRequest r => ParseTitle(r.TableTitle ?? ""),
                _ => null // posted packets get no answer
            };
            return answer == null ? null : ForClient(answer, encrypted.SessionId, keys.client).Sign(keys.server);
        }

        private static EncryptedPacket ForClient(object data, Guid sessionId, RSA clientKey) => EncryptedPacket.Encrypt(data, sessionId, clientKey, null);

        private static bool IsVersion(string version) => version != null && Regex.IsMatch(version, @"^\d+\.\d+\.\d+\.\d+$");

        /// <summary>Reads a title like "Name - $0.01/$0.02 USD - No Limit Hold'em" or "... $4.40+$0.60 ... Tournament ...".</summary>
        private static TableTitleData ParseTitle(string title)
        {
            var data = new TableTitleData
            {
                TableTitle = title,
                TableName = title.Split(" - ")[0].Trim(),
                IsTourney = title.Contains("Tournament"),
                IsZoom = title.Contains("Zoom"),
                IsCap = title.Contains("Cap"),
                IsPotLimit = title.Contains("Pot Limit"),
                IsOmaha = title.Contains("Omaha")
            };
            data.IsLimit = title.Contains("Limit") && !data.IsPotLimit && !title.Contains("No Limit");
            data.IsHoldem = !data.IsOmaha;
            var stakes = Regex.Match(title, @"[$€£]?([\d.]+)/[$€£]?([\d.]+)");
            if (stakes.Success)
                data.BBAmount = double.Parse(stakes.Groups[2].Value, CultureInfo.InvariantCulture);
            var buyIn = Regex.Match(title, @"[$€£]([\d.]+)\+[$€£]([\d.]+)");
            if (data.IsTourney && buyIn.Success)
                data.BuyIn = double.Parse(buyIn.Groups[1].Value, CultureInfo.InvariantCulture) + double.Parse(buyIn.Groups[2].Value, CultureInfo.InvariantCulture);
            return data;
        }
    }
}
