using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace ClientServerCommon
{
    [ProtoContract]
    public class VersionInfoRequest : IRequestClientPacket<VersionInfo>
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
        [ProtoMember(2)] public string CurrentClientVersion { get; set; }
    }

    [ProtoContract]
    public class VersionInfo
    {
        /// <summary>The newest version, "a.b.c.d".</summary>
        [ProtoMember(1)] public string CurrentVersion { get; set; }
        [ProtoMember(2)] public bool IsRequired { get; set; }
        /// <summary>External links by name.</summary>
        [ProtoMember(3)] public Dictionary<string, string> Urls { get; set; }
    }

    [ProtoContract]
    public class TrialInfoRequest : IRequestClientPacket<TrialInfoAnswer>
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
    }

    /// <summary>The trial state, encrypted for the client's key; read it with <see cref="TrialInfo(RSA)"/>.</summary>
    [ProtoContract]
    public class TrialInfoAnswer
    {
        [ProtoMember(1)] public EncryptedPacket Info { get; set; }
        [ProtoMember(2)] public string PurchaseUrl { get; set; }

        public TrialInfo TrialInfo(RSA decryptor) => (TrialInfo)Info.DecryptData(decryptor, null);
    }

    [ProtoContract]
    public class TrialInfo
    {
        [ProtoMember(1)] public bool IsActive { get; set; }
        [ProtoMember(2)] public int DaysLeft { get; set; }
    }

    [ProtoContract]
    public class LicenseInfoRequest : IRequestClientPacket<LicenseInfoAnswer>
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
    }

    /// <summary>The subscription and the purchased packs, each encrypted for the client's key.</summary>
    [ProtoContract]
    public class LicenseInfoAnswer
    {
        [ProtoMember(1)] public EncryptedPacket Subscription { get; set; }
        [ProtoMember(2)] public EncryptedPacket Packs { get; set; }
        [ProtoMember(3)] public string ChangeSubscriptionPlanUrl { get; set; }
        [ProtoMember(4)] public string ExtendSubscriptionUrl { get; set; }

        public SubscriptionInfo SubscriptionInfo(RSA decryptor) => (SubscriptionInfo)Subscription?.DecryptData(decryptor, null);

        public PurchasedPacksInfo PurchasedPacksInfo(RSA decryptor) => (PurchasedPacksInfo)Packs?.DecryptData(decryptor, null);
    }

    /// <summary>Limits are amounts × 100 (big blind for cash, buy-in for tournaments).</summary>
    [ProtoContract]
    public class SubscriptionInfo
    {
        [ProtoMember(1)] public bool IsActive { get; set; }
        [ProtoMember(2)] public DateTime DateEnds { get; set; }
        [ProtoMember(3)] public int NlCashMaxBb { get; set; }
        [ProtoMember(4)] public int LimCashMaxBb { get; set; }
        [ProtoMember(5)] public int MaxBuyIn { get; set; }
    }

    [ProtoContract]
    public class PurchasedPacksInfo
    {
        /// <summary>Pack id → the date its purchase ends.</summary>
        [ProtoMember(1)] public Dictionary<string, DateTime> Packs { get; set; }

        public IEnumerable<string> GetActivePacksIds() =>
            (Packs ?? new Dictionary<string, DateTime>()).Where(x => x.Value > DateTime.Now).Select(x => x.Key);
    }

    [ProtoContract]
    public class VerifySerialRequest : IRequestClientPacket<VerifySerialAnswer>
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
        [ProtoMember(2)] public Guid Serial { get; set; }
    }

    [ProtoContract]
    public class VerifySerialAnswer
    {
        [ProtoMember(1)] public bool IsSerialVerified { get; set; }
    }

    /// <summary>Asks the server to parse a table title of the given room.</summary>
    [ProtoContract]
    public class TableTitleDataRequest : IRequestClientPacket<TableTitleData>
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
        [ProtoMember(2)] public int RoomId { get; set; }
        [ProtoMember(3)] public string TableTitle { get; set; }
    }

    [ProtoContract]
    public class TableTitleData
    {
        [ProtoMember(1)] public string TableTitle { get; set; }
        [ProtoMember(2)] public string TableName { get; set; }
        [ProtoMember(3)] public bool IsTourney { get; set; }
        [ProtoMember(4)] public bool IsZoom { get; set; }
        [ProtoMember(5)] public bool IsCap { get; set; }
        [ProtoMember(6)] public bool IsLimit { get; set; }
        [ProtoMember(7)] public bool IsPotLimit { get; set; }
        [ProtoMember(8)] public bool IsHoldem { get; set; }
        [ProtoMember(9)] public bool IsOmaha { get; set; }
        [ProtoMember(10)] public double BBAmount { get; set; }
        [ProtoMember(11)] public double? BuyIn { get; set; }
    }

    /// <summary>Sent unencrypted to the file request port; the answer is a length prefix and the zip.</summary>
    [ProtoContract]
    public class LastUpdateFileRequest : IClientPacket
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
    }
}
