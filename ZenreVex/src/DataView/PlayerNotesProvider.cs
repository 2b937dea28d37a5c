/*
 * Keeps an in-memory cache of per-player notes over a loader, which by default is
 * PlayerNotesSaveLoad, and hands out live PlayerNotes objects that callers can edit. GetNotes
 * creates and caches an empty record when the loader yields nothing. SaveNotes persists a record
 * and then publishes PlayerNotesSaved. All three operations share one lock.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using static Common.Workflow;

namespace ZenreVex.DataView
{
    public class PlayerNotesProvider
    {
		public static PlayerNotesProvider I => Workflow.Get<PlayerNotesProvider>();

		private KeyValueCache<NicknameRoom, PlayerNotes> _cache;
		private object _syncObject = new object();

		public PlayerNotesProvider() : this(new PlayerNotesSaveLoad())
		{
		}

		public PlayerNotesProvider(IItemLoader<NicknameRoom, PlayerNotes> loader)
		{
			_cache = new KeyValueCache<NicknameRoom, PlayerNotes>(loader);
		}

		#region Methods
		
		public PlayerNotes GetNotes(NicknameRoom player)
		{
			lock (_syncObject)
			{
				PlayerNotes playerNotes = _cache.GetItem(player);
				if (playerNotes == null)
				{
					playerNotes = new PlayerNotes() { Player = player };
					_cache.AddToCache(player, playerNotes);
				}

				return playerNotes;
			}
		}

		public bool HasNotes(NicknameRoom player)
		{
			lock (_syncObject)
			{
				PlayerNotes playerNotes = _cache.GetItem(player);
				return playerNotes != null;
			}
		}

		public void SaveNotes(PlayerNotes notes)
		{
			lock (_syncObject)
			{
				// Saving always uses a new PlayerNotesSaveLoad rather than the loader passed to
				// the constructor, so an injected loader changes only how notes are read.
				new PlayerNotesSaveLoad().SaveNotes(notes);

				EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
			}
		}

		#endregion
	}
}
