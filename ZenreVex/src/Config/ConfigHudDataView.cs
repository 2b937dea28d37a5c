/*
 * Holds HUD data-view settings as one protobuf-serialised config object, loaded lazily into a
 * shared instance.
 */
using System;
using ProtoBuf;
using Common;

namespace ZenreVex.Config
{
	[Config, AutoView, ViewModel(typeof(ConfigHudDataViewViewModel)), ProtoContract, Serializable]
	public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>
	{
		private static ConfigHudDataView _i;
		public static ConfigHudDataView I
		{
			get { return _i ?? (_i = new ConfigHudDataView().Load()); }
		}

		[ProtoMember(1)]
		public bool ShowOpportunities = false;
		[ProtoMember(6)]
		public bool ShowAutoVsHero = false;
		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it is 0, so a saved 0 is not
		/// replaced by the initializer's 10 on load.
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public int MinOppsToShowAutoVsHero = 10;
		[ProtoMember(5, IsRequired = true)]
		public int MinOppsToSubstituteByAutoVsHero = 10;
	}
}
