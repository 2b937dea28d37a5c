/*
 * Detects hand game numbers that were already imported by keeping one in-memory set of seen
 * numbers per room, and goes to the database only for numbers below a room's smallest cached
 * value. DoesHandsExistsInDb records each number it reports as new, so a second call with the same
 * room and number returns true. Reset rebuilds the per-room sets, and CancelCommand passes
 * cancellation to the database provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class CheckDuplicates
	{
		private readonly GamenumbersDatabaseProvider _gamenumbersDatabase;
		private readonly Dictionary<Rooms, HashNumbers> _cash;
		private int _cashSize;
		private int _maxCashSize;
		private readonly object _lock;

		public CheckDuplicates()
		{
			_gamenumbersDatabase = new GamenumbersDatabaseProvider();
			_cash = new Dictionary<Rooms, HashNumbers>();
			_lock = new object();
			InitCach();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitCach()
		{
			int i;
			// An entry is made for every integer from the smallest to the largest Rooms value, so
			// gaps in the enum also get a set; with values 1, 2 and 5, rooms 1 through 5 are
			// added.
			var min = EnumHelper.GetValues<Rooms>().Min(x => (int) x);
			var max = EnumHelper.GetValues<Rooms>().Max(x => (int) x);
			for (i = min; i < max + 1; i++)
			{
				_cash.Add((Rooms) i, new HashNumbers());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			_cash.Clear();
			InitCach();
		}

		public int CashSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _cashSize; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _cashSize = value; }
		}

		public int MaxCashSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _maxCashSize; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _maxCashSize = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DoesHandsExistsInDb(Rooms room, long gamenumber)
		{
			var lockTaken = false;

			try
			{
				Monitor.Enter(_lock, ref lockTaken);


				if (_cash[room].Contains(gamenumber))
					return true;

				// A number below the smallest cached one may be older than anything the cache has
				// seen, so numbers for that range are first fetched from the database and merged
				// in, and then the check runs again.
				if (gamenumber < _cash[room].MinValue)
				{
					AddGamenumbers(room, _gamenumbersDatabase.GetGamenmbBetweenAndPrev(room, gamenumber, _cash[room].MinValue));
					if (_cash[room].Contains(gamenumber))
					{
						return true;
					}

					_cash[room].Add(gamenumber);

					return false;
				}

				_cash[room].Add(gamenumber);

				return false;
			}
			catch (Exception e)
			{
				LogSessions.Import.LogExceptionUnique("in CheckDuplicates.DoesHandsExistsInDb", e);
				// On failure the hand is reported as existing, so the caller treats it as a
				// duplicate instead of importing it.
				return true;
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(_lock);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearCache()
		{
			// Unlike Reset, this leaves no room entries behind.
			_cash.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelCommand()
		{
			_gamenumbersDatabase.CancelCommand();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddGamenumbers(Rooms room, IEnumerable<long> gameNumbers)
		{
			try
			{
				var roomGameNumbers = _cash[room];

				if (gameNumbers != null)
					foreach (var gameNumber in gameNumbers)
					{
						if (!roomGameNumbers.Contains(gameNumber))
							roomGameNumbers.Add(gameNumber);
					}
			}
			catch (Exception e)
			{
				// Errors are logged and swallowed, so the caller still goes on to its second
				// Contains check.
				LogSessions.Import.LogExceptionUnique("in CheckDuplicates.AddGamenumbers", e);
			}
		}
	}
}
