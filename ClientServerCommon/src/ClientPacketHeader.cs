using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientServerCommon
{
    /// <summary>Identifies the client in every packet; SessionId comes from the key exchange.</summary>
    [ProtoContract]
    public class ClientPacketHeader
    {
        [ProtoMember(1)] public string FingerPrint { get; set; }
        [ProtoMember(2)] public Guid? SerialKey { get; set; }
        [ProtoMember(3)] public string BetaSerial { get; set; }
        [ProtoMember(4)] public string MachineName { get; set; }
        [ProtoMember(5)] public List<string> UsedPacksIds { get; set; }
        [ProtoMember(6)] public Guid SessionId { get; set; }

        private ClientPacketHeader() { }

        public ClientPacketHeader(string fingerPrint, Guid? serialKey, string betaSerial, string machineName, IEnumerable<string> usedPacksIds)
        {
            FingerPrint = fingerPrint;
            SerialKey = serialKey;
            BetaSerial = betaSerial;
            MachineName = machineName;
            UsedPacksIds = usedPacksIds?.ToList();
        }
    }
}
