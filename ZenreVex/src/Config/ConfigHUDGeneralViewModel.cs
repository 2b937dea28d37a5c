/*
 * Edits general HUD settings by copying eleven values from ConfigHudGeneral into properties that
 * raise change notifications, and back into the model in GetModel. The only values altered on the
 * way back are the gaps between stats, which are raised to a minimum; every other field, including
 * the HUD area gaps, is stored as entered.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Hud;
using Microsoft.Practices.Prism.Commands;

namespace ZenreVex.Config
{
	public class ConfigHudGeneralViewModel : ConfigViewModelBase<ConfigHudGeneral>
	{
		/// <summary>
		/// Unlike the stats gaps, these area gaps get no lower bound in GetModel.
		/// </summary>
		private double hudAreaGapX;
		private double hudAreaGapY;
		private bool hideHudIfFolded;
		private bool isHudLocked;
		private bool customGapBetweenStats;
		private double gapBetweenStatsX;
		private double gapBetweenStatsY;
		private bool hideHudIfHeroFolded;
		private bool enableHudScaling;
		private bool enableHudBasedOnConvertedHh;
		private bool updateHudOnlyOnHerosAction;

		public ConfigHudGeneralViewModel( ConfigHudGeneral model, bool setModel = true, object parent = null )
			: base( model, setModel, parent )
		{
		}

		/// <summary>
		/// Assigns through the properties, so each value raises its change notification.
		/// </summary>
		public override void SetModel( ConfigHudGeneral model )
		{
			EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
			HudAreaGapX = model.HudAreaGapX;
			HudAreaGapY = model.HudAreaGapY;
			HideHudIfFolded = model.HideHudIfFolded;
			IsHudLocked = model.IsHudLocked;
			CustomGapBetweenStats = model.CustomGapBetweenStats;
			GapBetweenStatsX = model.GapBetweenStatsX;
			GapBetweenStatsY = model.GapBetweenStatsY;
			HideHudIfHeroFolded = model.HideHudIfHeroFolded;
			EnableHudScaling = model.EnableHudScaling;
			UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
		}

		/// <summary>
		/// Writes into the model passed in and returns that same instance.
		/// </summary>
		public override ConfigHudGeneral GetModel( ConfigHudGeneral model )
		{
			model.HudAreaGapX = HudAreaGapX;
			model.HudAreaGapY = HudAreaGapY;
			model.HideHudIfFolded = HideHudIfFolded;
			model.IsHudLocked = IsHudLocked;
			model.CustomGapBetweenStats = CustomGapBetweenStats;
			// Minimums apply only when saving: X is at least 1 and Y at least 3. For example, X
			// 0.5 and Y 2 are stored as 1 and 3, while X 4 stays 4, and the view model's
			// properties keep the values as entered.
			model.GapBetweenStatsX = Math.Max( GapBetweenStatsX, 1d );
			model.GapBetweenStatsY = Math.Max( GapBetweenStatsY, 3d );
			model.HideHudIfHeroFolded = HideHudIfHeroFolded;
			model.EnableHudScaling = EnableHudScaling;
			model.EnableHudBasedOnConvertedHh = EnableHudBasedOnConvertedHh;
			model.UpdateHudOnlyOnHerosAction = UpdateHudOnlyOnHerosAction;

			return model;
		}

		public double HudAreaGapX
		{
			get { return hudAreaGapX; }
			set
			{
				hudAreaGapX = value;
				RaisePropertyChanged( "HudAreaGapX" );
			}
		}

		public double HudAreaGapY
		{
			get { return hudAreaGapY; }
			set
			{
				hudAreaGapY = value;
				RaisePropertyChanged( "HudAreaGapY" );
			}
		}

		public bool HideHudIfFolded
		{
			get { return hideHudIfFolded; }
			set
			{
				hideHudIfFolded = value;
				RaisePropertyChanged( "HideHudIfFolded" );
			}
		}

		public bool IsHudLocked
		{
			get { return isHudLocked; }
			set
			{
				isHudLocked = value;
				RaisePropertyChanged( "IsHudLocked" );
			}
		}

		/// <summary>
		/// This flag does not gate the gap values; GapBetweenStatsX and GapBetweenStatsY are saved
		/// whether it is on or off.
		/// </summary>
		public bool CustomGapBetweenStats
		{
			get { return customGapBetweenStats; }
			set
			{
				customGapBetweenStats = value;
				RaisePropertyChanged( "CustomGapBetweenStats" );
			}
		}

		public double GapBetweenStatsX
		{
			get { return gapBetweenStatsX; }
			set
			{
				gapBetweenStatsX = value;
				RaisePropertyChanged( "GapBetweenStatsX" );
			}
		}

		/// <summary>
		/// Can hold values below the minimum of 3; only the copy saved by GetModel is clamped.
		/// </summary>
		public double GapBetweenStatsY
		{
			get { return gapBetweenStatsY; }
			set
			{
				gapBetweenStatsY = value;
				RaisePropertyChanged( "GapBetweenStatsY" );
			}
		}

		public bool HideHudIfHeroFolded
		{
			get { return hideHudIfHeroFolded; }
			set
			{
				hideHudIfHeroFolded = value;
				RaisePropertyChanged( "HideHudIfHeroFolded" );
			}
		}

		public bool EnableHudScaling
		{
			get { return enableHudScaling; }
			set
			{
				enableHudScaling = value;
				RaisePropertyChanged( "EnableHudScaling" );
			}
		}

		public bool EnableHudBasedOnConvertedHh
		{
			get { return enableHudBasedOnConvertedHh; }
			set
			{
				enableHudBasedOnConvertedHh = value;
				RaisePropertyChanged( "EnableHudBasedOnConvertedHh" );
			}
		}

		public bool UpdateHudOnlyOnHerosAction
		{
			get { return updateHudOnlyOnHerosAction; }
			set
			{
				updateHudOnlyOnHerosAction = value;
				RaisePropertyChanged( "UpdateHudOnlyOnHerosAction" );
			}
		}
	}
}
