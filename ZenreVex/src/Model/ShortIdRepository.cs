/*
 * Keeps a two-way map between int long ids and small short ids. Load fills the map from a database
 * table, and GetShortId extends it on demand. When GetShortId meets an unknown long id, it takes
 * the lowest free short id from CreateNewShortId, records the pair in both dictionaries and
 * inserts it into the table. Load must run before GetShortId or CreateNewShortId, which throw
 * otherwise. The shared locker serializes lookup, allocation and loading.
 */
using System.Collections.Generic;
using System;
using Common;
using Gurock.SmartInspect;
using Npgsql;

namespace ZenreVex.Model
{
   public partial class ShortIdRepository
   {
      public Dictionary<int, int> Short_long = new Dictionary<int, int>();
      public Dictionary<int, int> Long_Short = new Dictionary<int, int>();
      private bool isLoaded;
      public bool IsLoaded { get => isLoaded; private set => isLoaded = value; }

      public int MaxPossibleShort;
      private readonly string table;
      public string FilePath;
      private object locker = new object();

      /// <param name="table">the table holding (long_id, short_id) pairs</param>
      /// <param name="maxPossibleShort">short ids stay below this value</param>
      public ShortIdRepository(string table, int maxPossibleShort)
      {
         this.table = table;
         MaxPossibleShort = maxPossibleShort;
      }

      public int GetShortId(int longId)
      {
         lock (locker)
         {
            if (!IsLoaded)
               throw new InvalidOperationException("Trying to GetShortId but repository is not loaded");
            int result;
            var resultExists = Long_Short.TryGetValue(longId, out result);
            // Allocation and both Add calls run under one lock, so the two dictionaries stay in
            // step. CreateNewShortId takes the same lock again, which Monitor allows on the owning
            // thread.
            if (!resultExists)
            {
               result = CreateNewShortId();
               Short_long.Add(result, longId);
               Long_Short.Add(longId, result);
               Save(longId, result);
            }
            
            return result;
         }
      }
      public int GetLongId(int shortId)
      {
         lock (locker)
         {
            int result = 0;
            // An unknown short id yields 0, and 0 is never allocated because allocation starts at
            // 1.
            Short_long.TryGetValue(shortId, out result);
            return result;
         }
      }
      public int CreateNewShortId()
      {
         lock (locker)
         {
            if (!IsLoaded)
               throw new InvalidOperationException("Trying to CreateNewShortId but repository is not loaded");
            // Linear scan for the lowest unused id: with 1, 2 and 4 taken it returns 3. Reaching
            // MaxPossibleShort throws.
            var result = 1;
            while (true)
            {
               if (result >= MaxPossibleShort)
                  throw new Exception("No more ids " + MaxPossibleShort);
               if (!Short_long.ContainsKey(result))
               {
                  break;
               }
               result++;
            }
            return result;
         }
      }

      public void Save(int longId, int shortId)
      {
         var filter = string.Format("INSERT INTO {0} VALUES(@longId, @shortId)", table);
         filter.ExecuteNonQuery(new NpgsqlParameter("longId", longId), new NpgsqlParameter("shortId", shortId));
      }
      public ShortIdRepository Load()
      {
         lock (locker)
         {
            var result = string.Format($"select long_id, short_id from {table}").ExecuteQuery<DbRecord>(dr => new DbRecord
            {
               LongId = Convert.ToInt32(dr[0]),
               ShortId = Convert.ToInt32(dr[1])
            });

            // Dictionary.Add throws on a duplicate key, so Load runs once per instance and the
            // table must hold each id only once.
            foreach (var res in result)
            {
               Short_long.Add(res.ShortId, res.LongId);
               Long_Short.Add(res.LongId, res.ShortId);
            }
            IsLoaded = true;
            return this;
         }
      }

      private struct DbRecord
      {
         public int LongId;
         public int ShortId;
      }
   }
}
