using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's own database: creating it from sql\schema.sql, checking it, and the values kept in its key_value table.
    /// </summary>
    public static class DatabaseService
    {
        public const string HhIdOfLastBuiltHandKey = "hh_id_of_last_built_hand";
        public const string BuiltHandsCountKey = "built_hands_count";
        private const string IsBuiltKey = "is_built";

        public static string SchemaFile => Path.Combine(AppContext.BaseDirectory, "sql", "schema.sql");

        public static bool TryConnect()
        {
            try
            {
                using (ConfigDbServer.I.ServerConnection.Open())
                    return true;
            }
            catch (Exception ex)
            {
                ZenreVex.Common.LogSessions.Database.LogException("in DatabaseService.TryConnect", ex);
                return false;
            }
        }

        /// <summary>
        /// The configured database exists and was built by this program.
        /// </summary>
        public static bool VerifyDatabase()
        {
            var sc = ConfigDbServer.I.ServerConnection;
            var name = ConfigDbServer.I.DatabaseName;
            return PgDatabaseHelper.DatabaseExists(name, sc) && IsBuilt(sc, name);
        }

        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            PgDatabaseHelper.CreateDatabase(sc, databaseName);
            using var conn = sc.Open(databaseName);
            ApplySchema(conn);
        }

        /// <summary>
        /// The schema script ends by setting the built mark, and runs as one transaction, so a database without the mark is incomplete.
        /// </summary>
        public static bool IsBuilt(ServerConnection sc, string databaseName)
        {
            using var conn = sc.Open(databaseName);
            return PgDatabaseHelper.TableExists("key_value", conn) && GetValue(IsBuiltKey, conn) == 1;
        }

        /// <summary>
        /// Brings the current database to the schema; every statement of the script may run on an existing database.
        /// </summary>
        public static void UpdateDatabase()
        {
            using var conn = ConnectionProvider.GetOpened();
            ApplySchema(conn);
        }

        private static void ApplySchema(NpgsqlConnection conn)
        {
            using var command = new NpgsqlCommand(File.ReadAllText(SchemaFile), conn);
            command.ExecuteNonQuery();
        }

        public static bool IsCalsaLia3Database(NpgsqlConnection conn) =>
            PgDatabaseHelper.TableExists("handhistory", conn) && PgDatabaseHelper.TableExists("player_pdi", conn) && PgDatabaseHelper.TableExists("key_value", conn);

        public static bool IsDatabaseEmpty() => "select count(*) from (select 1 from handhistory limit 1) h".ExecuteInt() == 0;

        /// <summary>
        /// Cleared while hands are being written, so an interrupted import shows at the next start.
        /// </summary>
        public static bool IsHandHistoryConstistent
        {
            get => GetValue("hh_consistent", null, 1) != 0;
            set => SetValue("hh_consistent", value ? 1 : 0);
        }

        /// <summary>
        /// Cleared while statistics are being built.
        /// </summary>
        public static bool IsPlayersPdiConsistent
        {
            get => GetValue("pdi_consistent", null, 1) != 0;
            set => SetValue("pdi_consistent", value ? 1 : 0);
        }

        /// <summary>
        /// Stored in whole seconds; DateTime.MaxValue until hands are imported.
        /// </summary>
        public static DateTime MinDatePlayed
        {
            get => new DateTime(GetValue("min_date_played", null, DateTime.MaxValue.Ticks / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond);
            set => SetValue("min_date_played", value.Ticks / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Stored in whole seconds; DateTime.MinValue until hands are imported.
        /// </summary>
        public static DateTime MaxDatePlayed
        {
            get => new DateTime(GetValue("max_date_played") * TimeSpan.TicksPerSecond);
            set => SetValue("max_date_played", value.Ticks / TimeSpan.TicksPerSecond);
        }

        public static int GetBuiltHandsCount() => (int)GetValue(BuiltHandsCountKey);

        public static void SetValue(string key, long value) =>
            "INSERT INTO key_value (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = @value"
                .ExecuteNonQuery(new NpgsqlParameter("key", key), new NpgsqlParameter("value", value));

        public static void IncrementValue(string key, int value) =>
            "INSERT INTO key_value (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = key_value.value + @value"
                .ExecuteNonQuery(new NpgsqlParameter("key", key), new NpgsqlParameter("value", (long)value));

        public static long GetValue(string key, NpgsqlConnection conn = null, long defaultValue = 0)
        {
            using var c = conn == null ? ConnectionProvider.GetOpened() : null;
            using var command = new NpgsqlCommand("select value from key_value where key = @key", conn ?? c);
            command.Parameters.AddWithValue("key", key);
            return command.ExecuteScalar() is long value ? value : defaultValue;
        }

        public static Hand GetHandByGameNumber(Rooms room, long gameNumber) =>
            "select hh_id, room_id, hh from handhistory where room_id = @room and gamenumber = @gamenumber order by hh_id desc limit 1"
                .ExecuteQuery(HandsFromDatabaseProvider.ReadHand, null, new NpgsqlParameter("room", (short)room), new NpgsqlParameter("gamenumber", gameNumber)).FirstOrDefault();

        /// <summary>
        /// Stored hands with a larger id, in id order, read one by one as enumerated.
        /// </summary>
        public static IEnumerable<Hand> GetHandsWithIdGreaterThan(int id) =>
            "select hh_id, room_id, hh from handhistory where hh_id > @id order by hh_id".ExecuteQuery(HandsFromDatabaseProvider.ReadHand, null, new NpgsqlParameter("id", id));
    }
}
