/*
 * Finds the tracker service that matches a PostgreSQL database. One overload probes the database,
 * the other maps a known DatabaseTypes value to a service. GetSideTracker turns a service back
 * into a name string. Probing returns null when the database is absent. Otherwise it tries HM2,
 * HM1, PT4, H2N2 and H2N3 in that order, each on its own short-lived connection, and returns the
 * first service whose VerifyDatabaseType accepts it. Socket failures are logged and give null,
 * while any other exception propagates to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using static ZenreVex.Common.LogSessions;
using Npgsql;

namespace ZenreVex.Database
{
    public class SideTrackersHelper
    {
        #region Help methods

        /// <summary>
        /// Similar to HM2Service.VerifyDatabaseType and other methods but close connection ASAP even if it's not a right service. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ISideTrackerService GetSideTrackerService(ServerConnection sc, string databaseName)
        {
            try
            {
                // A missing database returns null before any connection to it is opened.
                if (!PgDatabaseHelper.DatabaseExists(databaseName, sc))
                    return null;

                {
                    // Each candidate opens its own connection inside a using block, so it is
                    // closed right after its check whether it matched or not. The first service
                    // that accepts wins, so a database passing several checks is reported as the
                    // earliest type in this order.
                    ISideTrackerService sideTrackerService = new HM2Service(databaseName, sc);
                    using (NpgsqlConnection connection = sc.Open(databaseName))
                    {
                        if (sideTrackerService.VerifyDatabaseType(connection))
                            return sideTrackerService;
                    }
                }

                {
                    ISideTrackerService sideTrackerService = new HM1Service(databaseName, sc);
                    using (NpgsqlConnection connection = sc.Open(databaseName))
                    {
                        if (sideTrackerService.VerifyDatabaseType(connection))
                            return sideTrackerService;
                    }
                }

                {
                    ISideTrackerService sideTrackerService = new PT4Service(databaseName, sc);
                    using (NpgsqlConnection connection = sc.Open(databaseName))
                    {
                        if (sideTrackerService.VerifyDatabaseType(connection))
                            return sideTrackerService;
                    }
                }

                {
                    ISideTrackerService sideTrackerService = new H2N2Service(databaseName, sc);
                    using (NpgsqlConnection connection = sc.Open(databaseName))
                    {
                        if (sideTrackerService.VerifyDatabaseType(connection))
                            return sideTrackerService;
                    }
                }

                {
                    ISideTrackerService sideTrackerService = new H2N3Service(databaseName, sc);
                    using (NpgsqlConnection connection = sc.Open(databaseName))
                    {
                        if (sideTrackerService.VerifyDatabaseType(connection))
                            return sideTrackerService;
                    }
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // Only SocketException is caught. It is logged at Warning level with the server
                // and database name, and control falls through to return null, the same result as
                // an unrecognized database.
                AutoImport.LogExceptionUnique(string.Format("Can't open connection to side tracker: {0};{1}", sc, databaseName), ex, null, Level.Warning);
            }
            // Reached when no candidate verified the database or after a socket failure.
            return null;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ISideTrackerService GetSideTrackerService(DatabaseTypes dbType,
                                                                string databaseName, ServerConnection sc)
        {
            // Builds the service without touching the database, unlike the probing overload. Any
            // dbType not listed throws NotSupportedException.
            switch (dbType)
            {
                case DatabaseTypes.HM2:
                    return new HM2Service(databaseName, sc);
                case DatabaseTypes.HM1:
                    return new HM1Service(databaseName, sc);
                case DatabaseTypes.PT4:
                    return new PT4Service(databaseName, sc);
                case DatabaseTypes.H2N2:
                    return new H2N2Service(databaseName, sc);
                case DatabaseTypes.H2N3:
                    return new H2N3Service(databaseName, sc);
                default:
                    throw new NotSupportedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSideTracker(ISideTrackerService iSideTrackerService)
        {
            // A null service returns null, so a null probe result can be passed straight in.
            if (iSideTrackerService == null)
                return null;

            SideTrackers sideTracker;
            Type type = iSideTrackerService.GetType();

            // Compares exact runtime types, so a subclass of any listed service falls through to
            // NotSupportedException.
            if (type == typeof (HM2Service))
            {
                sideTracker = SideTrackers.HM2;
                return sideTracker.ToString();
            }
            if (type == typeof (HM1Service))
            {
                sideTracker = SideTrackers.HM1;
                return sideTracker.ToString();
            }
            if (type == typeof (PT4Service))
            {
                sideTracker = SideTrackers.PT4;
                return sideTracker.ToString();
            }
            // The first three names come from ToString on SideTrackers members, while these two
            // are returned as string literals.
            if (type == typeof (H2N2Service))
                return "H2N2";
            if (type == typeof (H2N3Service))
                return "H2N3";
            throw new NotSupportedException();
        }
    }
}
