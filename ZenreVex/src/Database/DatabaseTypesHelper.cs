/*
 * Checks whether a named database on a server matches one or more tracker formats by opening it
 * and running a check for each type. Any exception is logged and reported as false, so callers get
 * a plain yes or no. Two static flag sets group every supported type and the side trackers.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	public class DatabaseTypesHelper
	{
		public static DatabaseTypes AllDatabaseTypes;

		public static DatabaseTypes SideTrackers;

		static DatabaseTypesHelper()
		{
			AllDatabaseTypes = 
				DatabaseTypes.HM1 | 
				DatabaseTypes.HM2 | 
				DatabaseTypes.PT4 |
				DatabaseTypes.H2N2 |
				DatabaseTypes.H2N3;

			SideTrackers = 
				DatabaseTypes.HM1 | 
				DatabaseTypes.HM2 | 
				DatabaseTypes.PT4;
		}

		public static bool VerifyAnyOfType(ServerConnection sc, string databaseName, DatabaseTypes databaseTypes)
		{
			try
			{
				// Any stops at the first matching flag, and an empty flag set gives false.
				return databaseTypes.GetFlags().Any(x => VerifyDatabaseType(sc, databaseName, x));
			}
			catch (Exception ex)
			{
				LogSessions.Database.LogException("in DatabaseTypesHelper.VerifyAnyOfType ", ex);
				return false;
			}
		}

		public static bool VerifyDatabaseType(ServerConnection sc, string databaseName, DatabaseTypes dbTypes)
		{
			try
			{
				// H2N3 is checked by CalsaLia's own service rather than a side-tracker service.
				if (dbTypes == DatabaseTypes.H2N3) {
					using (var db = sc.Open(databaseName)) {
						return DatabaseService.IsCalsaLia3Database(db);
					}
				}

				// All non-H2N3 types are checked by the side-tracker service for that type, with
				// null as its second argument.
				using (var db = sc.Open(databaseName))
				{
					return SideTrackersHelper.GetSideTrackerService(dbTypes, null, sc).VerifyDatabaseType(db);
				}
			}
			catch (Exception ex)
			{
				LogSessions.Database.LogException("in VerifyDatabaseType " + dbTypes, ex);
				return false;
			}
		}
	}
}
