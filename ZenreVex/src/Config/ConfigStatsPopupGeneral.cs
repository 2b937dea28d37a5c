using System;
using System.Windows;
using Common;
using ZenreVex.Config;
using Microsoft.Win32;
using ProtoBuf;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	[ConfigAttribute, ViewModelAttribute(typeof(ConfigStatsPopupGeneralViewModel))]
	public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
	{
		private static ConfigStatsPopupGeneral i;
		public static ConfigStatsPopupGeneral I
		{
			get { return i ?? (i = new ConfigStatsPopupGeneral().Load()); }
		}

		/// <summary>
		/// Protobuf member numbers identify fields in saved data, so they must not be reused or
		/// renumbered.
		/// </summary>
		[ProtoMember(1)]
		public bool OpenAssignedPopupOnMouseClick;
		[ProtoMember(2)]
		public int StatsPopupOnHoverDelayInPopup;
		[ProtoMember(3)]
		public int StatsPopupOnHoverDelayInHud;
		[ProtoMember(4)]
		public bool HideDefaultPopupIfAssigned;

		public static int HoverDelay(bool isHud)
		{
			return isHud ? I.StatsPopupOnHoverDelayInHud : I.StatsPopupOnHoverDelayInPopup;
		}
	}
}
