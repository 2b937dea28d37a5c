using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.Model;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Hud
{
	[Serializable]
	public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
	{
		#region Fields

		private static ConfigHudDeltas instance;

		#endregion
		
		#region Properties

		public List<HudUserDelta> HudUserDeltas;

		/// <summary>
		/// The instance is created and loaded on first read, then reused. Because Load runs the
		/// pruning step, the HUD profile repository must already be reachable through Workflow at
		/// that point.
		/// </summary>
		public static ConfigHudDeltas I
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return instance ?? (instance = new ConfigHudDeltas().Load()); }
		}

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Point GetDelta(HudDeltaParams pars)
		{
			// The first match wins, so if entries overlap, the earlier one in the list decides.
			var hudUserDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
			if (hudUserDelta == null)
			{
				// With no matching entry the result is (0,0), meaning no offset.
				return new Point();
			}
			return hudUserDelta.Delta;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigHudDeltas Load()
		{
			var configHudDeltas = base.Load();
			configHudDeltas.RemoveUnusedDeltas();
			return configHudDeltas;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShiftDelta(HudDeltaParams pars, Point delta)
		{
			var hudUserDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
			if (hudUserDelta != null)
			{
				// The existing entry is changed through Shift rather than adding a second entry
				// for the same parameters.
				hudUserDelta.Delta = hudUserDelta.Delta.Shift(delta.X, delta.Y);
				return;
			}
			// The replayer flag is stored as true only when the parameters come from the replayer
			// and the replayer is not synchronized with the real game.
			HudUserDeltas.Add(new HudUserDelta
			{
				Delta = delta,
				ElementGuid = pars.ElementGuid,
				GameType = pars.GameType,
				Room = pars.Room,
				SeatNmb = pars.SeatNmb,
				TableSize = pars.TableSize,
				IsReplayer = !ConfigReplayer.I.SynscronizeHUDWithRealGame && pars.IsReplayer
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveUnusedDeltas()
		{
			var activeGuids = Workflow.Get<Repository<HudProfile>>().ListObjects.SelectMany(p => p.Popup.GetAllStatPageItems()).Select(s => s.IdInPage);
			// Only entries with a positive seat number are pruned, so seat 0 entries stay even
			// when their guid is unknown.
			if (HudUserDeltas.RemoveAll(x => !activeGuids.Contains(x.ElementGuid) && x.SeatNmb > 0) > 0)
			{
				Save();
			}
		}

		#endregion
	}
}
