using Common;
using ProtoBuf;
using System;
using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>A packet sent as it is on the wire, signed over its serialized fields.</summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(AssymetricOpenedKeyRequest))]
    [ProtoInclude(11, typeof(AssymetricOpenedKeyAnswer))]
    [ProtoInclude(12, typeof(EncryptedPacket))]
    public abstract class SignedPacket
    {
        [ProtoMember(1)] public byte[] Signature { get; set; }

        public SignedPacket Sign(RSA signer)
        {
            Signature = null;
            Signature = signer.SignData(this.SerializeToBytes(), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return this;
        }

        public bool Verify(RSA verifier)
        {
            var signature = Signature;
            if (signature == null)
                return false;
            Signature = null;
            try
            {
                return verifier.VerifyData(this.SerializeToBytes(), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            finally
            {
                Signature = signature;
            }
        }
    }

    /// <summary>The client's fresh public key, signed with its private key.</summary>
    [ProtoContract]
    public class AssymetricOpenedKeyRequest : SignedPacket, IClientPacket
    {
        [ProtoMember(1)] public ClientPacketHeader Header { get; set; }
        [ProtoMember(2)] public byte[] Key { get; set; }
    }

    /// <summary>The server's public key and the session id, signed with the server's private key.</summary>
    [ProtoContract]
    public class AssymetricOpenedKeyAnswer : SignedPacket
    {
        [ProtoMember(1)] public byte[] Key { get; set; }
        [ProtoMember(2)] public Guid SessionId { get; set; }
    }

    /// <summary>
    /// Data encrypted with a symmetric key. Key holds that key encrypted for the receiver's RSA key;
    /// without it the receiver must already know the symmetric key.
    /// </summary>
    [ProtoContract]
    public class EncryptedPacket : SignedPacket
    {
        [ProtoMember(1)] public Guid SessionId { get; set; }
        [ProtoMember(2)] public byte[] Key { get; set; }
        [ProtoMember(3)] public byte[] IV { get; set; }
        [ProtoMember(4)] public byte[] Data { get; set; }

        public static EncryptedPacket Encrypt(object data, Guid sessionId, RSA encryptor, byte[] symmetricKey)
        {
            var key = symmetricKey ?? SymmetricCryptHelper.CreateKey();
            var iv = SymmetricCryptHelper.CreateKey();
            return new EncryptedPacket
            {
                SessionId = sessionId,
                Key = encryptor?.Encrypt(key, RSAEncryptionPadding.OaepSHA1),
                IV = iv,
                Data = SymmetricCryptHelper.Encrypt(TypeIdHelper.ToBytes(data), key, iv)
            };
        }

        public object DecryptData(RSA decryptor, byte[] symmetricKey)
        {
            var key = Key != null ? decryptor.Decrypt(Key, RSAEncryptionPadding.OaepSHA1) : symmetricKey;
            return TypeIdHelper.FromBytes(SymmetricCryptHelper.Descrypt(Data, key, IV));
        }
    }
}
