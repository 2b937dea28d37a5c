/*
 * Copies two note-icon settings, a showdown-only flag and a minimum pot size in big blinds,
 * between ConfigNotesIcon and properties that raise change notifications.
 */
using System.Security.Cryptography;
using Common;
using ZenreVex.Hud;
using Microsoft.Practices.Prism.Commands;

namespace ZenreVex.Config
{
	public class ConfigNotesIconViewModel : ConfigViewModelBase<ConfigNotesIcon>
	{
		private bool toShowOnlyWithShowdown;
		private double minPotSizeToShowInBB;

		public ConfigNotesIconViewModel( ConfigNotesIcon model, bool setModel = true, object parent = null )
			: base( model, setModel, parent )
		{
		}

		public override void SetModel( ConfigNotesIcon model )
		{
			ToShowOnlyWithShowdown = model.ToShowOnlyWithShowdown;
			MinPotSizeToShowInBB = model.MinPotSizeToShowInBB;
		}

		public override ConfigNotesIcon GetModel( ConfigNotesIcon model )
		{
			model.ToShowOnlyWithShowdown = ToShowOnlyWithShowdown;
			// The pot size is stored as entered, with no lower bound, so zero or negative values
			// pass through to the model.
			model.MinPotSizeToShowInBB = MinPotSizeToShowInBB;

			return model;
		}

		public bool ToShowOnlyWithShowdown
		{
			get { return toShowOnlyWithShowdown; }
			set
			{
				toShowOnlyWithShowdown = value;
				RaisePropertyChanged( "ToShowOnlyWithShowdown" );
			}
		}

		public double MinPotSizeToShowInBB
		{
			get { return minPotSizeToShowInBB; }
			set
			{
				minPotSizeToShowInBB = value;
				RaisePropertyChanged( "MinPotSizeToShowInBB" );
			}
		}
	}
}
