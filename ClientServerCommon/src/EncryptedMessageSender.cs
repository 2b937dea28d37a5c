/*
 * Runs an RSA key exchange with the server, then sends packets encrypted with the server's public
 * key and this instance's symmetric key, and signed with the client's own RSA key. RequestKey
 * builds that shared state: it creates a fresh client key pair, sends its public half, keeps the
 * server's public key from the verified answer and stores the session id in the shared Header.
 * Request and Post use the encryptor, decryptor and sessionId fields that a successful RequestKey
 * sets. The UntilConnected variants wrap these calls in retry loops and report connection loss and
 * recovery to an optional observer.
 */
using ClientServerCommon;
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace ClientServerCommon
{
    /// <summary>
    /// Holds one client-side secure channel whose keys and session id are replaced on each
    /// successful key exchange.
    /// </summary>
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        public ClientPacketHeader Header { get; set; }
        private readonly MessageSenderClient msgSender;
        private readonly Session session;
        private readonly TelemetryClient telemetryClient;
        /// <summary>
        /// The client's own RSA key pair, used to sign outgoing packets and to decrypt answers.
        /// </summary>
        private RSACryptoServiceProvider decryptor;
        /// <summary>
        /// Built from the server's public key, used to encrypt outgoing data and to verify the
        /// server's signatures.
        /// </summary>
        private RSACryptoServiceProvider encryptor;
        private Guid sessionId;
        private byte[] symmetricKey;

        public RSACryptoServiceProvider Decryptor => decryptor;
        public RSACryptoServiceProvider Encryptor => encryptor;

        public EncryptedMessageSender(MessageSenderClient msgSender, Session session, ClientPacketHeader header, TelemetryClient telemetryClient)
        {
            this.msgSender = msgSender;
            this.session = session;
            Header = header;
            this.telemetryClient = telemetryClient;
            // The symmetric key is made once per instance and is kept across every later key
            // exchange.
            symmetricKey = SymmetricCryptHelper.CreateKey();
        }

        /// <summary>
        /// Reports OnConnectionLost only when the first attempt fails, then retries with no delay
        /// or limit until an exchange succeeds.
        /// </summary>
        public async Task RequestKeyUntilConnectedAsync(IConnectionObserver observer)
        {
            var keyRequestResult = await RequestKeyAsync();
            if (keyRequestResult) return;

            observer?.OnConnectionLost();

            // The empty body is deliberate, because each loop condition performs one full exchange
            // attempt.
            while (!await RequestKeyAsync())
            {
            }
            observer?.OnReconnected();
        }
        public void RequestKeyUntilConnected(IConnectionObserver observer)
        {
            if (RequestKey()) return;
            if (observer != null)
                observer.OnConnectionLost();

            while (!RequestKey())
            {
            }

            if(observer != null)
                observer.OnReconnected();
        }
        public async Task<bool> RequestKeyAsync()
        {
            return await Task.Factory.StartNew(RequestKey);
        }
        /// <summary>
        /// Returns false on a missing answer, a failed signature check or any exception, logging
        /// the exceptions to the session.
        /// </summary>
        public bool RequestKey()
        {
            var totalTime = Stopwatch.StartNew();

            try
            {
                // A new key pair is created on every attempt, so decryptor and encryptor are
                // already replaced even if this exchange later fails, while sessionId keeps its
                // old value.
                decryptor = new RSACryptoServiceProvider();
                //client send public key opened
                var publicKey = AssymetricCryptHelper.ExportPublicKey(decryptor);
                var packet = new AssymetricOpenedKeyRequest { Header = this.Header, Key = publicKey };
                packet = (AssymetricOpenedKeyRequest)packet.Sign(decryptor);
                var answer = msgSender.Request<AssymetricOpenedKeyAnswer>(packet);
                if (answer != null)
                {
                    encryptor = AssymetricCryptHelper.GetPublicCryptor(answer.Key);

                    // The server's answer is trusted only if its signature verifies with the
                    // public key it carries.
                    if (answer.Verify(encryptor))
                    {
                        sessionId = answer.SessionId;
                        // Writing into the shared Header gives the new session id to every later
                        // packet that has no header of its own.
                        Header.SessionId = sessionId;
                        session.WatchString("SessionId", sessionId.ToString());
                        telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, totalTime.Elapsed, null, true);
                        return true;
                    }

                    telemetryClient?.TrackEvent("Failed to decrypt received public key");
                    telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, totalTime.Elapsed, null, false);
                    return false;
                }
            }
            catch (IOException ex)
            {
                session.LogException("Can't get public key due to timeout", ex);
            }
            catch (Exception ex)
            {
                session.LogException("can't get public key", ex);
            }
            telemetryClient?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, totalTime.Elapsed, null, false);
            return false;
        }

        /// <summary>
        /// Any exception from the attempt counts as a lost connection here, unlike in the
        /// synchronous variant.
        /// </summary>
        public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            TAnswer result = default(TAnswer);
            try
            {
                result = await RequestAsync(packet);
            }
            catch (Exception) { }

            if (result != null)
                return result;

            observer?.OnConnectionLost();

            // The key exchange is redone before the packet is resent, because the server may now
            // expect a new session.
            await RequestKeyUntilConnectedAsync(observer);

            observer?.OnReconnected();

            // Each failed round makes a further recursive call, and this ends only when some
            // attempt returns a non-null answer.
            return await RequestUntilConnectedAsync(packet, observer);
        }
        public TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            TAnswer result = default(TAnswer);
            try
            {
                result = Request(packet);
            }
            // Only a connection that is lost, times out or closes without an answer is retried; any
            // other failure, such as an answer that can't be decrypted, reaches the caller.
            catch (Exception ex) when (ex is IOException || ex is System.Net.Sockets.SocketException || ex is InvalidOperationException) { }

            if (result != null)
                return result;

            observer?.OnConnectionLost();

            RequestKeyUntilConnected(observer);

            observer?.OnReconnected();

            return RequestUntilConnected(packet, observer);
        }
        public async Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            return await Task.Factory.StartNew(() => Request(packet));
        }
        /// <summary>
        /// A null answer comes back if the answer's signature fails, and this value triggers a
        /// retry in RequestUntilConnected.
        /// </summary>
        public TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            if (packet.Header == null)
            {
                packet.Header = Header;
            }
            var time = Stopwatch.StartNew();

            try
            {
                // The counter uses the short type name and the log title uses the full name, so a
                // class Foo in namespace Bar gives "R.Foo" and "R.Bar.Foo".
                session.IncCounter("R." + packet.GetType().Name);
                session.LogObject(Level.Verbose, "R." + packet.GetType(), packet);
                var encryptedPacket = EncryptedPacket.Encrypt(packet, sessionId, encryptor, symmetricKey).Sign(decryptor);
                var answer = (EncryptedPacket)msgSender.Request(encryptedPacket);

                if (answer.Verify(encryptor))
                {
                    // The answer is decrypted with the client's private key and the symmetric key,
                    // then cast to the type the packet declares.
                    var decryptData = (TAnswer)answer?.DecryptData(decryptor, symmetricKey);

                    time.Stop();
                    if (decryptData != null)
                    {
                        session.IncCounter("A." + decryptData.GetType().Name);
                        session.LogObject(Level.Verbose, "A." + decryptData.GetType().Name, decryptData);
                        // Elapsed time is truncated to whole milliseconds, so 12.9 ms is shown as
                        // 12.
                        session.WatchInt(Level.Verbose, "Request Time (ms)", (int)time.Elapsed.TotalMilliseconds);
                    }

                    return decryptData;
                }
                else
                {
                    return default(TAnswer);
                }
            }
            catch (IOException ex)
            {
                session.LogException("Timeout reached in EncryptedMessageSender.Request", ex);
                // A timeout is logged and then rethrown, so RequestUntilConnected can treat it as
                // a lost connection.
                throw;
            }
        }

        /// <summary>
        /// Encrypts and signs the packet like Request but waits for no answer, and does not catch
        /// any exception.
        /// </summary>
        public void Post(IClientPacket packet)
        {
            if (packet.Header == null)
                packet.Header = Header;
            session.IncCounter("R." + packet.GetType().Name);
            session.LogObject(Level.Verbose, "R." + packet.GetType(), packet);
            var encryptedPacket = EncryptedPacket.Encrypt(packet, sessionId, encryptor, symmetricKey).Sign(decryptor);
            msgSender.Post(encryptedPacket);
        }


    }
}
