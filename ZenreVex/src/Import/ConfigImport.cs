/*
 * Holds import settings saved through protobuf, with a shared instance loaded on first access and
 * fixed limits used while saving player caches.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Import
{
	[Serializable]
	[ProtoContract]
	public class ConfigImport : SingleFileObject<ConfigImport>
	{
		#region Constants

		/// <summary>
		/// 10 * 60 seconds is ten minutes between player-cache saves.
		/// </summary>
		public static int SavePlayersCacheIntervalSec = 10 * 60;

		public const float MaxUsedMemoryLimit = 8000; // Mb
		public const float MinAvailableMemoryLimit = 300; // Mb

		#endregion

		private static ConfigImport instance;

		/// <summary>
		/// Loaded lazily on first access and then kept.
		/// </summary>
		public static ConfigImport I
		{
			get { return instance ?? (instance = new ConfigImport().Load()); }
		}

		#region Serializeable fields

		/// <summary>
		/// Proto tag numbers identify fields in saved data, so keep them stable.
		/// </summary>
		[ProtoMember(1)]
		public int LastMonthsToImport = 3;

		[ProtoMember(2)]
		public string LastImportDirectory;

		#endregion
	}
}
