/*
 * Controls a PostgreSQL server shipped beside the application by running its pg_ctl tool, and
 * queries a running server over Npgsql. Every command goes through Execute, which builds the tool
 * path from PgsqlBinDirectory and hands the run to ExternalExeHelper. A typical sequence checks a
 * folder with IsDatabaseCluster, creates it with InitDatabaseCluster if needed, then starts,
 * queries and stops the server against the same data directory. Each Async variant only runs its
 * synchronous twin on a task.
 */
using Gurock.SmartInspect;
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using Npgsql;

namespace Common
{
   public class PgBundledServerHelper
   {
      /// <summary>
      /// Built from the process's current directory when the class is first used, so changing that
      /// directory afterwards does not move where the tools are looked for.
      /// </summary>
      public static readonly string PgsqlBinDirectory =
         System.Environment.Is64BitOperatingSystem
            ? System.Environment.CurrentDirectory + @"\pgsql\bin"
            : System.Environment.CurrentDirectory + @"\pgsql x86\bin";

      public static async Task<bool> IsServerActiveAsync(string dataDirectoty, Session log = null)
      {
         return await Task.Factory.StartNew(() => IsServerActive(dataDirectoty, log));
      }

      public static bool IsServerActive(string dataDirectory, Session log = null)
      {
         log?.EnterMethod(nameof(IsServerActive));

         try
         {
            // Any exception from the status run is read as not active, so a stopped server and a
            // missing tool give the same result.
            Execute("pg_ctl", $@"status  -D ""{dataDirectory}""");
            log?.LogMessage($"Server is active on {dataDirectory}");
            log?.LeaveMethod(nameof(IsServerActive));

            return true;
         }
         catch (Exception ex)
         {
            log?.LogMessage($"Server is not active on {dataDirectory}");
            log?.LeaveMethod(nameof(IsServerActive));

            return false;
         }
      }

      public static bool IsDatabaseCluster(string directory)
      {
         // A folder counts as a cluster only if it holds postgresql.conf, so an empty or missing
         // folder returns false.
         return Directory.Exists(directory) && File.Exists(Path.Combine(directory, "postgresql.conf"));
      }

      public static async Task<string> GetDatabaseClusterAsync(int activeServerPort)
      {
         return await Task.Factory.StartNew(() => GetDatabaseCluster(activeServerPort));
      }

      public static string GetDatabaseCluster(int activeServerPort)
      {
         const string connectionStringFormat = "Host=127.0.0.1; Port={0}; User ID=postgres;";
         const string commandSqlFormat = "SHOW data_directory";

         // Connects to the loopback address as postgres, and the connection string carries no
         // password.
         using (var connection = new NpgsqlConnection(string.Format(connectionStringFormat, activeServerPort)))
         {
            connection.Open();

            using (var command = new NpgsqlCommand(commandSqlFormat, connection))
            {
               using (var reader = command.ExecuteReader())
               {
                  if (reader.Read())
                  {
                     // Forward slashes in the reported path become backslashes, so C:/app/data is
                     // returned as C:\app\data. Null is returned when no row comes back.
                     return reader[0].ToString().Replace("/", "\\");
                  }
                  else
                  {
                     return null;
                  }
               }
            }
         }
      }

      public static void InitDatabaseCluster(string dataDirectory)
      {
         // The -o text is passed on to initdb, which makes postgres the superuser and sets UTF-8
         // encoding with the C locale.
         Execute("pg_ctl", $@"initdb -D ""{dataDirectory}""  -o "" --username=postgres --encoding=UTF8 --locale=C""");
      }

      public static async Task StartServerAsync(string dataDirectory, int port, string logFileName)
      {
         await Task.Factory.StartNew(() => StartServer(dataDirectory, port, logFileName));
      }

      public static void StartServer(string dataDirectory, int port, string logFileName)
      {
         // -w makes pg_ctl wait for startup to finish, and -o hands the port and memory settings
         // to the server.
         Execute("pg_ctl", $@"start -w  -D ""{dataDirectory}"" -m fast -o ""-B 512MB -p {port} -c temp_buffers=32MB -c work_mem=32MB""");
      }

      public static async Task StopServerAsync(string dataDirectory, Session log = null)
      {
         await Task.Factory.StartNew(() => StopServer(dataDirectory, log));
      }

      public static void StopServer(string dataDirectory, Session log = null)
      {
         try
         {
            log?.LogMessage($"Stopping bundled server running at \"{dataDirectory}\"...");
            // Waits at most 10 seconds for a normal stop. If that run throws, a fast stop is
            // tried, and a failure there propagates to the caller.
            Execute("pg_ctl", $@"stop -w -t 10 -D ""{dataDirectory}""");
         }
         catch (Exception ex)
         {
            log?.LogException("in " + nameof(StopServer), ex);
            log?.LogMessage("Stopping server in fast mode...");
            Execute("pg_ctl", $@"stop -w -D ""{dataDirectory}"" -m fast");
         }
      }

      public static void RestartServer(string dataDirectory, int port, string logFileName, Session log = null)
      {
         // If both stop attempts fail, the exception propagates and the start is skipped.
         StopServer(dataDirectory, log);
         StartServer(dataDirectory, port, logFileName);
      }

      static string Execute(string exeFile, string arguments)
      {
         string fullFile = $@"{PgsqlBinDirectory}\{exeFile}.exe";
         return ExternalExeHelper.Execute(fullFile, arguments);
      }
   }
}
