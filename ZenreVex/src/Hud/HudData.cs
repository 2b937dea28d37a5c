/*
 * Holds the per-table HUD state for a hand as public fields that callers fill in, and logs player
 * display data. GameType is the only derived value; it reads GameTypeOption, so it throws a
 * NullReferenceException if that field is unset. The logging method writes the display data of
 * players who have not folded to a SmartInspect session under a fixed title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Hud
{
	public class HudData
	{
		#region Properties

		public Hand Hand;

		public TableHudManager TableHudManager;
		public bool IsInitialHandState;
		public PlayerInHand PlayerOnPrefferedSeat;

		public IntPtr TableHwnd;
		public string TableName;
		public GameTypeOption GameTypeOption;
		public HudProfile HudProfile;
		public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
		public HandSources HandSource;

		public PopupProxy HudPopupProxy;
		public PopupProfile MainPopupProfile;
		public GameType GameType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GameTypeOption.GameType; }
		}

		public Dictionary<string, List<int>> PlayersHitedFilters;
		public bool IsEditorsPreview;
		public DynamicMessagesSequence DynamicMessage;

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogPlayerDynamicDisplayDatas(Session ses)
		{
			// The context is logged even when the list is null, which produces an entry with no
			// player data.
			InspectorViewerContext context = new InspectorViewerContext();
			var ddatas = PlayerDynamicDisplayDatas;
			if (ddatas != null)
			{
				// Folded players are left out of the log.
				ddatas.NotNull().Where(x => !x.IsFolded).ForEach(x => x.Log(context));
			}
			ses.LogCustomContext("PlayerDynamicDisplayDatas", LogEntryType.Text, context);
		}

		#endregion
	}
}
