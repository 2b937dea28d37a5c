/*
 * Copies a single flag, AutoHeroIsFishOr1RegLeft, between ConfigStatsBuilding and a property that
 * raises a change notification when set.
 */
using Common;
using ZenreVex.Hud;
using Microsoft.Practices.Prism.Commands;

namespace ZenreVex.Config
{
	public class ConfigStatsBuildingViewModel : ConfigViewModelBase<ConfigStatsBuilding>
	{
		private bool autoHeroIsFishOr1RegLeft;

		public ConfigStatsBuildingViewModel( ConfigStatsBuilding model, bool setModel = true, object parent = null )
			: base( model, setModel, parent )
		{
		}

		public override void SetModel( ConfigStatsBuilding model )
		{
			AutoHeroIsFishOr1RegLeft = model.AutoHeroIsFishOr1RegLeft;
		}

		public override ConfigStatsBuilding GetModel( ConfigStatsBuilding model )
		{
			// Writes only this flag into the model passed in and returns that same instance; its
			// other members are left as they were.
			model.AutoHeroIsFishOr1RegLeft = AutoHeroIsFishOr1RegLeft;

			return model;
		}

		public bool AutoHeroIsFishOr1RegLeft
		{
			get { return autoHeroIsFishOr1RegLeft; }
			set
			{
				autoHeroIsFishOr1RegLeft = value;
				RaisePropertyChanged( "AutoHeroIsFishOr1RegLeft" );
			}
		}
	}
}
