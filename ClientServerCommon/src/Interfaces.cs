using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ClientServerCommon
{
    public interface IConnectionObserver
    {
        void OnConnectionLost();
        void OnReconnected();
    }

    public interface IClientPacket
    {
        ClientPacketHeader Header { get; set; }
    }

    /// <summary>A request whose answer is decrypted into T.</summary>
    public interface IRequestClientPacket<T> : IClientPacket
    {
    }

    public interface IEncryptedMessageSender
    {
        ClientPacketHeader Header { get; set; }
        RSACryptoServiceProvider Decryptor { get; }
        RSACryptoServiceProvider Encryptor { get; }
        Task RequestKeyUntilConnectedAsync(IConnectionObserver observer);
        void RequestKeyUntilConnected(IConnectionObserver observer);
        Task<bool> RequestKeyAsync();
        bool RequestKey();
        Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer);
        TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer);
        Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet);
        TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet);
        void Post(IClientPacket packet);
    }
}
