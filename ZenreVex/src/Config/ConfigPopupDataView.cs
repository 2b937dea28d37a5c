/*
 * Holds popup data-view settings as one protobuf-serialised config object with a lazily loaded
 * shared instance.
 */
using System;
using ProtoBuf;
using Common;

namespace ZenreVex.Config
{
	[Config, AutoView, ViewModel(typeof(ConfigPopupDataViewViewModel)), ProtoContract, Serializable]
	public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>
	{
		private static ConfigPopupDataView _i;
		public static ConfigPopupDataView I
		{
			// The first access loads from storage and caches the result in _i; later accesses
			// return that cached object.
			get { return _i ?? (_i = new ConfigPopupDataView().Load()); }
		}

		[ProtoMember(1, IsRequired = true)]
		public bool ShowAutoVsHero = false;
		[ProtoMember(2, IsRequired = true)]
		public int MinOppsToShowAutoVsHero = 10;
		[ProtoMember(3, IsRequired = true)]
		public int MinOppsToSubstituteByAutoVsHero = 10;
	}
}
