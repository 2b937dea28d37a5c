using System.Net.Sockets;

namespace ClientServerCommon
{
    /// <summary>Sends each packet over its own TCP connection to the licence server.</summary>
    public class MessageSenderClient
    {
        private readonly string ip;
        private readonly int port;
        private readonly int bufferSize;

        /// <summary>Send and receive timeout in milliseconds; a timeout surfaces as IOException.</summary>
        public int Timeout { get; set; } = 30000;

        public MessageSenderClient(string ip, int port, int bufferSize)
        {
            this.ip = ip;
            this.port = port;
            this.bufferSize = bufferSize;
        }

        public T Request<T>(SignedPacket packet) => (T)Request(packet);

        public object Request(SignedPacket packet) => Send(packet, true);

        public void Post(SignedPacket packet) => Send(packet, false);

        private object Send(SignedPacket packet, bool waitAnswer)
        {
            using (var client = new TcpClient { SendTimeout = Timeout, ReceiveTimeout = Timeout })
            {
                if (bufferSize > 0)
                    client.SendBufferSize = client.ReceiveBufferSize = bufferSize;
                client.Connect(ip, port);
                var stream = client.GetStream();
                stream.WritePacket(packet);
                return waitAnswer ? stream.ReadPacket() : null;
            }
        }
    }
}
