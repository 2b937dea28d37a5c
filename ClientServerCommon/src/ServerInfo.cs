using System;

namespace ClientServerCommon
{
    /// <summary>A licence server address, written "ip:port:fileRequestPort".</summary>
    public class ServerInfo
    {
        public string ServerIp { get; set; }
        public int Port { get; set; }
        public int FileRequestPort { get; set; }

        public static ServerInfo Parse(string line)
        {
            var parts = line.Trim().Split(':');
            if (parts.Length != 3)
                throw new FormatException("Expected ip:port:fileRequestPort, got " + line);
            return new ServerInfo { ServerIp = parts[0].Trim(), Port = int.Parse(parts[1]), FileRequestPort = int.Parse(parts[2]) };
        }
    }
}
