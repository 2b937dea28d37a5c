/*
 * Serializable PostgreSQL server settings. ToString renders them as an Npgsql connection string,
 * and Equals compares only host, port, user and password.
 */
using Npgsql;
using ProtoBuf;
using System;
using System.Runtime.CompilerServices;

namespace Common
{
  [Serializable]  
  [ProtoContract]
  public class ServerConnection : IEquatable<ServerConnection>
  {
    [ProtoMember(1)] public string Host;
    [ProtoMember(2)] public string User;
    [ProtoMember(3)] public int Port;
    [ProtoMember(4)] public string Password;
    /// <summary>
    /// Timeout, CommandTimeout and PoolSize have no ProtoMember, so protobuf-net serialization
    /// drops them.
    /// </summary>
    public string Timeout;
    public string CommandTimeout;
    public int PoolSize = 100;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(ServerConnection other)
    {
      return other.Port == Port && other.Host == Host && other.User == User && other.Password == Password;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      // The string ends with ';', so ConnectionExtensions.Open can append Database=name directly.
      return String.Format(@"
                User ID={0};
                Password={1};
                Host={2};
                Port={3};
                Timeout={4};
                CommandTimeout={5};
                MaxPoolSize={6};",
                User, Password, Host, Port, Timeout, 
                CommandTimeout, PoolSize);
    }
  }
}
