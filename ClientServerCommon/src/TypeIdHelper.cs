using Common;
using ProtoBuf;
using System;
using System.IO;

namespace ClientServerCommon
{
    /// <summary>
    /// Wire format: each packet is protobuf with a Base128 length prefix whose field number is the
    /// packet's type id, framed by StreamExtensions' 4-byte length prefix.
    /// </summary>
    public static class TypeIdHelper
    {
        private static readonly Type[] Types =
        {
            null, typeof(AssymetricOpenedKeyRequest), typeof(AssymetricOpenedKeyAnswer), typeof(EncryptedPacket),
            typeof(LastUpdateFileRequest), typeof(VersionInfoRequest), typeof(VersionInfo), typeof(TrialInfoRequest),
            typeof(TrialInfoAnswer), typeof(TrialInfo), typeof(LicenseInfoRequest), typeof(LicenseInfoAnswer),
            typeof(SubscriptionInfo), typeof(PurchasedPacksInfo), typeof(VerifySerialRequest), typeof(VerifySerialAnswer),
            typeof(TableTitleDataRequest), typeof(TableTitleData)
        };

        public static int GetTypeId(object packet)
        {
            var id = Array.IndexOf(Types, packet.GetType());
            if (id <= 0)
                throw new ArgumentException("Unknown packet type " + packet.GetType());
            return id;
        }

        public static Type GetPacketType(int id) => id > 0 && id < Types.Length ? Types[id] : null;

        public static byte[] ToBytes(object packet)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.SerializeWithLengthPrefix(stream, packet, PrefixStyle.Base128, GetTypeId(packet));
                return stream.ToArray();
            }
        }

        public static object FromBytes(byte[] bytes)
        {
            Serializer.NonGeneric.TryDeserializeWithLengthPrefix(new MemoryStream(bytes), PrefixStyle.Base128, GetPacketType, out var packet);
            return packet;
        }

        public static void WritePacket(this Stream stream, object packet) => stream.WriteWithLengthPrefix(ToBytes(packet));

        public static object ReadPacket(this Stream stream) => FromBytes(stream.ReadBytesByChunks(1024, stream.ReadLengthPrefix()));
    }
}
