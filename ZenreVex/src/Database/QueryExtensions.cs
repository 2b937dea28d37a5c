using System;
using System.Collections.Generic;
using Npgsql;

namespace Common
{
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }
        string DatabaseName { get; }
    }

    /// <summary>
    /// Opens connections to the program's current database.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider { get; set; }

        public static NpgsqlConnection GetOpened() => IConnectionProvider.ServerConnection.Open(IConnectionProvider.DatabaseName);
    }

    /// <summary>
    /// Runs SQL text on the given connection, or on a new one to the current database; the connection is disposed afterwards.
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary>
        /// Lazy: the query runs when enumerated; rows of every result set are read in order.
        /// </summary>
        public static IEnumerable<T> ExecuteQuery<T>(this string sql, Func<NpgsqlDataReader, T> read, NpgsqlConnection connection = null, params NpgsqlParameter[] parameters)
        {
            using var conn = connection ?? ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand(sql, conn);
            command.Parameters.AddRange(parameters);
            using var reader = command.ExecuteReader();
            do
            {
                while (reader.Read())
                    yield return read(reader);
            } while (reader.NextResult());
        }

        /// <summary>
        /// The first column of the first row; 0 when there is no row or it is null.
        /// </summary>
        public static int ExecuteInt(this string sql, NpgsqlConnection connection = null, params NpgsqlParameter[] parameters)
        {
            using var conn = connection ?? ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand(sql, conn);
            command.Parameters.AddRange(parameters);
            var result = command.ExecuteScalar();
            return result == null || result is DBNull ? 0 : Convert.ToInt32(result);
        }

        public static int ExecuteNonQuery(this string sql, params NpgsqlParameter[] parameters)
        {
            using var conn = ConnectionProvider.GetOpened();
            using var command = new NpgsqlCommand(sql, conn);
            command.Parameters.AddRange(parameters);
            return command.ExecuteNonQuery();
        }
    }
}
