using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
	[System.Serializable]
	[ProtoContract]
	public class ConfigPlayerDialog : SingleFileObject<ConfigPlayerDialog>
	{
		private static ConfigPlayerDialog instance;

		/// <summary>
		/// The protobuf field numbers define the saved layout, so changing 1 or 2 would stop
		/// earlier files from reading into these lists.
		/// </summary>
		[ProtoMember(1)]
		public List<NicknameRoom> LastSelectedPlayers = new List<NicknameRoom>();

		[ProtoMember(2)]
		public List<int> LastSelectedAliasIds = new List<int>();

		public const int MaxAliasesToKeep = 5;

		public const int MaxPlayersToKeep = 10;

		/// <summary>
		/// Created and loaded on first access, then reused.
		/// </summary>
		public static ConfigPlayerDialog I => instance ?? (instance = new ConfigPlayerDialog().Load());

		/// <summary>
		/// Maps each stored id through GetEntity and filters the result through NotNull.
		/// </summary>
		public IEnumerable<PlayerAlias> LastSelectedAliases => LastSelectedAliasIds.Select(id => MultyEntityExtensions.GetEntity<PlayerAlias>(id)).NotNull();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void OnAliasSelected(int aliasId)
		{
			// Moves the id to the front. With [3,8,1,4,9], selecting 4 gives [4,3,8,1,9].
			// Selecting 6 gives six entries, and RemoveLast cuts the list back to
			// MaxAliasesToKeep.
			LastSelectedAliasIds.RemoveIfExists(aliasId);
			LastSelectedAliasIds.Insert(0, aliasId);
			if (LastSelectedAliasIds.Count > MaxAliasesToKeep)
			{
				LastSelectedAliasIds.RemoveLast();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool OnPlayerSelected(NicknameRoom player)
		{
			// Returns false and leaves the list unchanged when the player is already first.
			// object.Equals compares the boxed struct values.
			if (object.Equals(LastSelectedPlayers.FirstOrDefault(), player))
			{
				return false;
			}
			LastSelectedPlayers.RemoveIfExists(player);
			LastSelectedPlayers.Insert(0, player);
			if (LastSelectedPlayers.Count > MaxPlayersToKeep)
			{
				LastSelectedPlayers.RemoveLast();
			}
			return true;
		}
	}
}
