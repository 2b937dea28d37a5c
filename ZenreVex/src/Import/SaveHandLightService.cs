using System;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

// для дебажных целей
#pragma warning disable 168

namespace ZenreVex.Import
{
	/// <summary>
	/// Collects hands into one multi-row INSERT text, written to the database by FlushCache.
	/// </summary>
	public class SaveHandLightService : ISaveHandLightService
	{
		private int cacheMaxSize;

		/// <summary>Максимальный размер кэша, автоматический сброс кэша в БД при установке размера кэша на слишком большое значение <br />
		/// По умолчанию он равен 0, т.е. сброс должен быть осуществлен вручную - <see cref="FlushCache"/></summary>
		public int CacheMaxSize
		{
			get => cacheMaxSize;
			set => cacheMaxSize = value;
		}

		public int CacheSize { get; private set; }

		public string ImportNmbStr = null;

		private System.Text.StringBuilder cache = new System.Text.StringBuilder();

		/// <summary>
		/// Добавить руку в кэш
		/// </summary>
		/// <param name="hand">Парс результат распарсенной руки</param>
		public void AddHandToCache(HandLightParseResult hand)
		{
			// толоко один метод может писать данные в общий кеш в очередной момент времени
			lock (cache)
			{
				// Every row ends with a comma; FlushCache cuts the last one before running the
				// query.
				cache.Append("\n(");
				cache.Append((short)hand.Room);
				cache.Append(",");
				cache.Append(hand.GameNumber);
				cache.Append(",'");
				// Single quotes are doubled for the SQL literal, and backslashes are removed.
				cache.Append(hand.HH.ToString().Replace("'", "''").Replace("\\", string.Empty));
				cache.Append("',");
				// The date_played column takes its default value, matching the column list in
				// FlushCache.
				cache.Append("default"); // идет генерация, смотри csv строки
				if (ImportNmbStr != null)
				{
					cache.Append(",");
					cache.Append("'");
					cache.Append(ImportNmbStr.Replace("'", "''"));
					cache.Append("'");
				}
				cache.Append("),");
			}
			// CacheSize is changed outside the lock, so parallel callers can race on this counter.
			CacheSize++;
			// With CacheMaxSize 10, the 11th hand causes a flush; 0 turns off automatic flushing.
			if ((CacheMaxSize != 0) && (CacheSize > CacheMaxSize))
				FlushCache();
		}

		/// <summary>
		/// Сбросить кэш в БД
		/// </summary>
		public void FlushCache()
		{
			if (!System.Threading.Monitor.TryEnter(cache, System.Threading.Timeout.Infinite)) return;
			try
			{
				// An empty cache would give an INSERT with no VALUES, so it returns early.
				if (CacheSize <= 0) return;

				var query = "INSERT INTO handhistory (room_id, gamenumber, hh, date_played" + (ImportNmbStr != null ? ",last_import_nmb" : null) + ") VALUES" +
					cache.ToString().CutLastChar();
                
				using var connection = ConnectionProvider.GetOpened();
				using var command = new Npgsql.NpgsqlCommand(
					query + string.Format(";\nUPDATE key_value SET value = value + {0} where key = 'hh_count'", CacheSize), connection);
				command.ExecuteNonQuery();

				// The cache and its count are cleared only after the query ran, so the hands of a
				// failed query are logged and kept for the next flush.
				cache.Clear();
				CacheSize = 0;
			}
			catch (Exception ex)
			{
				LogSessions.Import.LogExceptionUnique("in SaveHandLight.FlushCache", ex);
			}
			finally
			{
				System.Threading.Monitor.Exit(cache);
			}
		}

	}
}
