/*
 * Opens Npgsql connections built from ServerConnection.ToString plus a database name, which
 * defaults to postgres.
 */
using System.Windows;
using System.IO.Compression;
using System.Drawing.Imaging;
using Npgsql;

namespace Common
{
  public static class ConnectionExtensions
  {
    public static NpgsqlConnection Open(this ServerConnection sc)
    {
      return sc.Open("postgres");
    }
    
    public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
    {
      var conn = new NpgsqlConnection(sc + "Database=" + dbName);
      // The connection is returned already open, and the caller must dispose it.
      conn.Open();
      return conn;
    }
  }
}
