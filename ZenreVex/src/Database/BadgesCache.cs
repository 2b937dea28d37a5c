/*
 * Keeps, for each player and game type, the list of badge ids that are currently active, filled by
 * a BadgesLoader. When a player's stat data changes, UpdateActiveBadges re-checks only the badges
 * whose expressions use a changed filter. It edits the cached lists in place and publishes an
 * activated or deactivated event for each change. Creating, saving or deleting badges, or stopping
 * a manual import, clears the whole cache instead of patching it.
 */
namespace ZenreVex.Database
{
	using ZenreVex.Common;
	using ZenreVex.DataModel;
	using ZenreVex.DataView;
	using ZenreVex.Model;
	using ZenreVex.Poker;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Common;

	public class BadgesCache : KeyValueCache<PlayerGameTypeId, List<int>>
	{
		private static Repository<Badge> repoBadge;

		public BadgesCache() : base(new BadgesLoader())
		{
			var events = Workflow.EventAggregator;
			events.GetEvent<PsdChanged>().Subscribe(OnPsdChanged, true);
			events.GetEvent<MultiEntityCreated<Badge>>().Subscribe(UpdateActiveBadges_OnAddIstance, true);
			events.GetEvent<MultiEntitySaved<Badge>>().Subscribe(UpdateActiveBadges_OnArrangeIstance, true);
			events.GetEvent<MultiEntityDeleted<Badge>>().Subscribe(UpdateActiveBadges_OnRemoveIstance, true);
			events.GetEvent<ZenreVex.Import.ManualImportStopped>().Subscribe(UpdateActiveBadges_OnDataImported, true);
		}

		private static PlayerBadgeDeactivated eventPlayerBadgeDactivated;

		private static PlayerBadgeActivated eventPlayerBadgeActivated;

		public bool IsBadgeActive(int badgeId, NicknameRoom player, int gameTypeId)
		{
			PlayerGameTypeId key = new PlayerGameTypeId
			{
				Player = player,
				GameTypeId = gameTypeId
			};
			// A missing cache entry gives a null list, so the badge counts as inactive rather than
			// throwing.
			return base.GetItem(key)?.Contains(badgeId) ?? false;
		}

		public void OnPsdChanged(PsdChangedEventArgs e)
		{
			this.UpdateActiveBadges(e.Player, e.ChangedFiltersIds, e.GameTypeOption, e.Psd.GetGameTypeDataFull(e.GameTypeOption.Id));
		}

		public bool UpdateActiveBadges(NicknameRoom player, List<int> changedFiltersIds, GameTypeOption gameTypeOption, GameTypeStatData gameTypeStatData)
		{
			if (gameTypeStatData == null)
				return false;

			var changed = false;
			// Only entries already cached are touched, so an uncached player and game type pair
			// changes nothing and gives false.
			foreach (var playerBadge in this.CachedItems.Where(kv => kv.Key.Player.Equals(player) && kv.Key.GameTypeId == gameTypeOption.Id))
			{
				// A badge is re-evaluated only if its expression references at least one changed
				// filter id, so an empty change list re-evaluates none.
				foreach (var badge in repoBadge.ListObjects.Where(x => x.StatisticalExpression.FiltersIds.Any(changedFiltersIds.Contains)))
				{
					var result = ExpressionHelper.TryEvaluate(badge.StatisticalExpression, gameTypeStatData);
					// Any result other than a boolean true, including a failed evaluation, counts
					// as not earned and removes the badge if present.
					if (result is bool && (bool)result)
					{ //badge exists
						if (playerBadge.Value.Contains(badge.Id) == false)
						{
							changed = true;
							playerBadge.Value.Add(badge.Id);
							// Events fire only on a transition, never for a badge that was already
							// in the matching state.
							BadgesCache.eventPlayerBadgeActivated.Publish(new PlayersBadgeEventArgs(player, badge.Id, gameTypeOption));
						}
					}
					else
					{
						if (playerBadge.Value.Contains(badge.Id))
						{
							changed = true;
							playerBadge.Value.Remove(badge.Id);
							BadgesCache.eventPlayerBadgeDactivated.Publish(new PlayersBadgeEventArgs(player, badge.Id, gameTypeOption));
						}
					}
				}
			}

			return changed;
		}

		static BadgesCache()
		{
			// The static constructor runs before any instance exists, so the repository and events
			// are set before the first handler runs.
			repoBadge = Workflow.Get<Repository<Badge>>();
			eventPlayerBadgeActivated = Workflow.EventAggregator.GetEvent<PlayerBadgeActivated>();
			eventPlayerBadgeDactivated = Workflow.EventAggregator.GetEvent<PlayerBadgeDeactivated>();
		}

		private void UpdateActiveBadges_OnRemoveIstance(Badge data)
		{
			// Clears every player's entry, not just those holding the deleted badge.
			base.Clear();
		}

		private void UpdateActiveBadges_OnAddIstance(Badge data)
		{
			base.Clear();
		}

		private void UpdateActiveBadges_OnArrangeIstance(Badge data)
		{
			base.Clear();
		}

		private void UpdateActiveBadges_OnDataImported(object data)
		{
			base.Clear();
		}
	}
}
