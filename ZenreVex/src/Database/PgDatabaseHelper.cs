using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Server-level work on a PostgreSQL cluster, done through its "postgres" database.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string databaseName, ServerConnection sc) =>
            "select 1 from pg_database where datname = @name".ExecuteQuery(dr => 1, sc.Open(), new NpgsqlParameter("name", databaseName)).Any();

        public static void CreateDatabase(ServerConnection sc, string databaseName) =>
            $"CREATE DATABASE {QuoteIdentifier(databaseName)} TEMPLATE template0 ENCODING 'UTF8' LC_COLLATE 'C' LC_CTYPE 'C'".Run(sc);

        /// <summary>
        /// Other sessions on the database are ended first, as DROP DATABASE refuses a database in use.
        /// </summary>
        public static void DropDatabase(ServerConnection sc, string databaseName)
        {
            NpgsqlConnection.ClearAllPools();
            "select pg_terminate_backend(pid) from pg_stat_activity where datname = @name and pid <> pg_backend_pid()"
                .ExecuteQuery(dr => 0, sc.Open(), new NpgsqlParameter("name", databaseName)).ToList();
            $"DROP DATABASE IF EXISTS {QuoteIdentifier(databaseName)}".Run(sc);
        }

        public static List<string> GetAllDatabases(ServerConnection sc) =>
            "select datname from pg_database where not datistemplate and datname <> 'postgres' order by datname".ExecuteQuery(dr => dr.GetString(0), sc.Open()).ToList();

        public static string GetDatabaseSizeString(ServerConnection sc, string databaseName) =>
            "select pg_size_pretty(pg_database_size(@name))".ExecuteQuery(dr => dr.GetString(0), sc.Open(), new NpgsqlParameter("name", databaseName)).First();

        /// <summary>
        /// Version of the server holding the current database.
        /// </summary>
        public static string GetVersion() => "show server_version".ExecuteQuery(dr => dr.GetString(0)).First();

        public static bool TableExists(string table, NpgsqlConnection conn)
        {
            using var command = new NpgsqlCommand("select count(*) from information_schema.tables where table_name = @name", conn);
            command.Parameters.AddWithValue("name", table);
            return (long)command.ExecuteScalar() > 0;
        }

        /// <summary>
        /// Makes text safe inside a single-quoted SQL literal.
        /// </summary>
        public static string ReplacePgChars(string text) => text.Replace("'", "''");

        private static string QuoteIdentifier(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        private static void Run(this string sql, ServerConnection sc)
        {
            using var conn = sc.Open();
            using var command = new NpgsqlCommand(sql, conn);
            command.ExecuteNonQuery();
        }
    }
}
