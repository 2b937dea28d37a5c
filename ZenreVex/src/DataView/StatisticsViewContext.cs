/*
 * Carries the flags, profiles, event aggregators and seat information that decide how a statistics
 * view is built and where its data comes from. Note groups and purchased pack ids are computed
 * lazily on first use and cached for the life of the instance. Clone makes a shallow copy: clones
 * share profiles, the table manager and the aggregators, but start with empty caches and compute
 * them again.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class StatisticsViewContext : global::Common.ICloneable<StatisticsViewContext>
	{
		public TableHudManager TableHudManager;

		public bool IsHud;

		public bool IsRangeResearchReport { get; set; }

		public bool IsMainPopup;

		public bool IsStatsPopup;

		public bool IsOpenedFromPlayersList;

		public bool IsAttachedRangeReseachReport { get; set; }

		public HudProfile HudProfile;
		public PopupProfile PopupProfile;

		public bool IsEditorsPreview;
		public bool IsInnerPopup;

		public bool IsReplayer = false;

		public ISwitchProfileDialogObserver ISwitchProfileDialogObserver;

		public bool IsHerosStatisticsMode;

		public string HeroName;

		public bool IsRestrictionsApllied = false;

		public FiltersDataChangedEventAggregator FilterStatDataEventAggregator;

		public DisplayDataChangedEventAggregator DisplayDataEventAggregator;

		public PlayerBadgeActivatedEventAggregator BadgeActivatedEventAggregator;
		public PlayerBadgeDeactivatedEventAggregator BadgeDeactivatedEventAggregator;

		public ExpressionStatChangedEventAggregator ExpressionEventAggregator;

		public PlayerInHand PlayerOnPrefferedSeat;

		private System.Collections.Generic.HashSet<string> _purchasedPacks;

		private System.Collections.Generic.List<NoteGroup> _noteGroups;

		/// <summary>
		/// Built once from the note containers of the profiles' popups, so later profile changes
		/// are not reflected here; the groups of both popups are concatenated without further
		/// de-duplication.
		/// </summary>
		public System.Collections.Generic.List<NoteGroup> NoteGroups
		{
			get
			{
				if (_noteGroups == null)
				{
					_noteGroups = GetGroups().ToList();
				}
				return _noteGroups;
			}
		}

		/// <summary>
		/// The HUD profile's popup comes first, then the popup profile's. Null profiles, profiles
		/// that are not IHasPopup and null popups are skipped, so the result holds zero to two
		/// popups.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Popup> GetPopupsFromProfiles()
		{
			var hasProfiles = (new[] {HudProfile as IHasPopup, PopupProfile as IHasPopup}).Where(x => x != null);
			return hasProfiles.Select(x => x.Popup).Where(x => x != null);
		}

		private System.Collections.Generic.IEnumerable<NoteGroup> GetGroups()
		{
			return GetPopupsFromProfiles().SelectMany(x => x.GetAllNotesContainersDistinct()).Select(x => x.NoteGroup);
		}

		/// <summary>
		/// IsOpenedFromPlayersList, IsAttachedRangeReseachReport and IsReplayer are not copied and
		/// keep their defaults in the clone.
		/// </summary>
		public StatisticsViewContext Clone()
		{
			return new StatisticsViewContext
			{
				TableHudManager = TableHudManager,
				IsHud = IsHud,
				IsRangeResearchReport = IsRangeResearchReport,
				IsMainPopup = IsMainPopup,
				IsStatsPopup = IsStatsPopup,
				HudProfile = HudProfile,
				PopupProfile = PopupProfile,
				IsEditorsPreview = IsEditorsPreview,
				FilterStatDataEventAggregator = FilterStatDataEventAggregator,
				DisplayDataEventAggregator = DisplayDataEventAggregator,
				BadgeDeactivatedEventAggregator = BadgeDeactivatedEventAggregator,
				BadgeActivatedEventAggregator = BadgeActivatedEventAggregator,
				ExpressionEventAggregator = ExpressionEventAggregator,
				PlayerOnPrefferedSeat = PlayerOnPrefferedSeat,
				IsRestrictionsApllied = IsRestrictionsApllied,
				IsInnerPopup = IsInnerPopup,
				IsHerosStatisticsMode = IsHerosStatisticsMode,
				HeroName = HeroName,
				ISwitchProfileDialogObserver = ISwitchProfileDialogObserver
			};
		}

		/// <summary>
		/// Active pack ids are looked up once and cached. When no license answer or pack info is
		/// available, the cache stays null, so every call retries the lookup and returns false
		/// until it succeeds.
		/// </summary>
		public bool IsPackPurchased(string packId)
		{
			if (_purchasedPacks == null)
			{
				var purchased = LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor);
				_purchasedPacks = purchased?.GetActivePacksIds().ToHashSet();
			}

			return _purchasedPacks?.Contains(packId) ?? false;
		}
	}
}
