/*
 * Keeps an in-memory table of per-player hand data keyed by nickname and room, with running totals
 * of tournament and cash hands. Reload refills it from the player_pdi query. Load calls Reload,
 * marks the repository loaded, raises the completion event and sends the top three players' hand
 * counts to telemetry. Aggregator events subscribed at construction clear the table, reload it
 * when a manual import stops, and fold each auto-imported hand into it. The Players list and the
 * Data dictionary hold the same objects and are guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Telemetry;
using Gurock.SmartInspect;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
	public class PlayersRepository
	{
		#region Fields
		/// <summary>
		/// Holds the same objects as Data; its order is changed by the sort in
		/// GetMostActivePlayers.
		/// </summary>
		private List<PlayerHandsData> Players = new List<PlayerHandsData>();
		private Dictionary<NicknameRoom, PlayerHandsData> Data = new Dictionary<NicknameRoom, PlayerHandsData>();
		private object _lockObj = new object();
		private readonly ServerConnection serverConnection;
		/// <summary>
		/// Set by Load after Reload finishes; WaitUntilLoaded polls it.
		/// </summary>
		public bool IsLoaded;
		public int TourneyHandsCount;
		public int CashHandsCount;

		public event Action<PlayerHandsData> PlayerUpdated = _ => { };
		public event Action<PlayersRepository> AllPlayersLoadingCompleted = _ => { };

		public static PlayersRepository I => Workflow.Get<PlayersRepository>();
		#endregion

		#region Methods
		/// <summary>
		/// Ties count as cash, so with both totals at 0 this is true.
		/// </summary>
		public bool CashHandsMoreThanTournaments { get { return CashHandsCount >= TourneyHandsCount; } }

		public int PlayersCount { get { return Data.Values.Count; } }

		public void Load()
		{
			// Reload runs first so the completion event and telemetry see filled data.
			Reload();
			IsLoaded = true;
			AllPlayersLoadingCompleted(this);

			// With only two players the third metric is sent as 0; with no players no metric is
			// sent.
			List<PlayerHandsData> topData = GetMostActivePlayers(3).ToList();

			if (topData.Count > 0)
			{
				Telemetric.Main?.TrackMetric(TeleMetrics.FirstActivePlayerHandsCount, topData[0].HandsCount);
				Telemetric.Main?.TrackMetric(TeleMetrics.SecondActivePlayerHandsCount, topData.Count > 1 ? topData[1].HandsCount : 0);
				Telemetric.Main?.TrackMetric(TeleMetrics.ThirdActivePlayerHandsCount, topData.Count > 2 ? topData[2].HandsCount : 0);
			}
		}

		public PlayersRepository()
		{
			// These handlers are registered at construction, so hands and clears arrive even
			// before Load runs.
			EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared, true);
			EventAggregator.GetEvent<ZenreVex.Import.HandAutoImported>().Subscribe(OnNewHand, true);
			EventAggregator.GetEvent<ZenreVex.Import.ManualImportStopped>().Subscribe(OnReloadRequested, true);
		}

		/// <summary>
		/// Reads from the current database on the given server instead of the program's default one.
		/// </summary>
		public PlayersRepository(ServerConnection serverConnection) : this()
		{
			// The parameterless constructor leaves this null, and Reload then passes a null
			// connection to ExecuteQuery.
			this.serverConnection = serverConnection;
		}

		private void OnReloadRequested(object state)
		{
			Reload();
		}

		private void OnStatisticsCleared(object state)
		{
			OnStatisticsCleared();
		}

		/// <summary>
		/// Load Players and their hands data into repository
		/// </summary>
		/// <returns>Players count</returns>
		public int Reload()
		{
			lock (_lockObj)
			{
				Players.Clear();
				Data.Clear();
				TourneyHandsCount = CashHandsCount = 0;

				// Column 0 is the room id, column 1 the nickname, column 2 bytes deserialized into
				// a PlayerWinningsSummary.
				foreach (PlayerHandsData player in QueryExtensions.ExecuteQuery<PlayerHandsData>("select room_id, nickname, winnings_summary from player_pdi",
					dr => new PlayerHandsData
					{
						Player = dr[1].ToString().ToNicknameRoom((Rooms)dr[0].ToInt()),
						WinningsSummary = ProtoHelper.Deserialize<PlayerWinningsSummary>((byte[])dr[2]),
					}, serverConnection?.Open(ConnectionProvider.IConnectionProvider.DatabaseName)))
				{
					PlayerHandsData data = null;
					// Rows with the same nickname and room are merged into the first entry through
					// Add, so Data keeps one entry per key.
					if (Data.TryGetValue(player.Player, out data))
					{
						data.Add(player);
					}
					else
					{
						Data.Add(player.Player, player);
					}
					// Totals add every row's counts, merged rows included.
					TourneyHandsCount += player.WinningsSummary.TournamentsWinData.HandsCount;
					CashHandsCount += player.WinningsSummary.CashWinData.HandsCount;
				}
				// Players is rebuilt from Data after the loop, so it also has one entry per key.
				Players = Data.Values.ToList();
				EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(this);
				return Players.Count;
			}
		}

		public IEnumerable<PlayerHandsData> GetMostActivePlayers(int count)
		{
			lock (_lockObj)
			{
				// This sorts the shared list in place by descending hand count, so it changes the
				// order that GetAllPlayers and GetMostActivePlayer later see. The result is copied
				// inside the lock, so a player added later can't change it while it is read.
				Players.SortBy(x => -x.HandsCount);
				return Players.Take(count).ToList();
			}
		}

		public PlayerHandsData GetPlayer(NicknameRoom player)
		{
			PlayerHandsData playerInfo;

			lock (_lockObj)
			{
				playerInfo = Data.GetValue(player);
			}

			return playerInfo;
		}

		public PlayerHandsData GetMostActivePlayer()
		{
			PlayerHandsData playerInfo;
			lock (_lockObj)
			{
				playerInfo = Players.WithMaxValue(x => x.HandsCount);
			}
			return playerInfo;
		}

		public NicknameRoom GetMostActivePlayer(IEnumerable<NicknameRoom> players)
		{
			// A name missing from the repository ranks as 0 hands; each lookup takes the lock
			// separately.
			return players.WithMaxValue(a => GetPlayer(a)?.HandsCount ?? 0);
		}

		public IEnumerable<PlayerHandsData> GetAllPlayers()
		{
			lock (_lockObj)
			{
				// Because this is an iterator, the lock is taken on the first MoveNext and held
				// until enumeration ends or the enumerator is disposed, so writers wait for the
				// whole loop.
				foreach (PlayerHandsData playerInfo in Players)
				{
					yield return playerInfo;
				}
			}
		}

		public int GetPlayersCount()
		{
			int result;

			lock (_lockObj)
			{
				result = Players.Count;
			}
			return result;
		}

		private void OnNewHand(Hand hand)
		{
			lock (_lockObj)
			{
				// Each seated player adds one hand to the totals, so a six-player cash hand raises
				// CashHandsCount by 6.
				foreach (PlayerInHand decPlayer in hand.Players)
				{
					NicknameRoom player = decPlayer.Nickname.ToNicknameRoom(hand.Room);
					PlayerHandsData playerHandsData = Data.GetValue(player);

					if (playerHandsData == null)
					{
						playerHandsData = new PlayerHandsData
						{
							Player = player,
							WinningsSummary = PlayerWinningsSummary.FromPlayerInHand(decPlayer, hand),
						};
						// A new player goes into both collections so the list and the dictionary
						// stay in step.
						Players.Add(playerHandsData);
						Data.Add(player, playerHandsData);
					}
					else
					{
						playerHandsData.Add(new PlayerHandsData
						{
							Player = player,
							WinningsSummary = PlayerWinningsSummary.FromPlayerInHand(decPlayer, hand),
						});
					}

					// Raised inside the lock, once for each seat in the hand.
					PlayerUpdated?.Invoke(playerHandsData);

					if (hand.IsTourney)
					{
						TourneyHandsCount++;
					}
					else
					{
						CashHandsCount++;
					}
				}
			}
		}

		/// <summary>
		/// Check if repository contains a player
		/// </summary>
		/// <param name="player">Player to check</param>
		/// <returns>True - contains</returns>
		public bool ContainsPlayer(NicknameRoom player)
		{
			bool result;
			lock (_lockObj)
			{
				result = Data.ContainsKey(player);
			}
			return result;
		}

		public void WaitUntilLoaded()
		{
			// Polls every 10 ms and does not return while IsLoaded stays false.
			while (!IsLoaded)
			{
				Thread.Sleep(10);
			}
		}

		private void OnStatisticsCleared()
		{
			LogSessions.Main.EnterMethod("PlayersRepository.OnStatisticsCleared");

			lock (_lockObj)
			{
				// IsLoaded is left as it is and no reload event is published.
				Players.Clear();
				Data.Clear();
				TourneyHandsCount = CashHandsCount = 0;
			}

			LogSessions.Main.LeaveMethod("PlayersRepository.OnStatisticsCleared");
		}
		#endregion
	}
}
