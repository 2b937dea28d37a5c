/*
 * Edits the stats-popup settings: SetModel copies the four stored values into properties that
 * raise change notifications, and GetModel writes the same four back onto the passed-in model and
 * returns it, so edits reach the model only when GetModel is called.
 */
using System.Windows;
using Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Config;
using Microsoft.Win32;

namespace ZenreVex.Config
{
	public class ConfigStatsPopupGeneralViewModel : ConfigViewModelBase<ConfigStatsPopupGeneral>
	{
        #region Dependencies

		public ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral model, bool setModel = true, object parent = null)
			: base(model, setModel, parent) { }

        /// <summary>
        /// The order of these assignments does not matter, because each setter only stores its
        /// value and raises its own notification.
        /// </summary>
        public override void SetModel(ConfigStatsPopupGeneral model)
        {
            OpenAssignedPopupOnMouseClick = model.OpenAssignedPopupOnMouseClick;
			StatsPopupOnHoverDelayInHud = model.StatsPopupOnHoverDelayInHud;
            StatsPopupOnHoverDelayInPopup = model.StatsPopupOnHoverDelayInPopup;
            HideDefaultPopupIfAssigned = model.HideDefaultPopupIfAssigned;
        }
	    public override ConfigStatsPopupGeneral GetModel(ConfigStatsPopupGeneral model)
	    {
            model.OpenAssignedPopupOnMouseClick = OpenAssignedPopupOnMouseClick;
			model.StatsPopupOnHoverDelayInHud = StatsPopupOnHoverDelayInHud;
            model.StatsPopupOnHoverDelayInPopup = StatsPopupOnHoverDelayInPopup;
            model.HideDefaultPopupIfAssigned = HideDefaultPopupIfAssigned;
	        return model;
	    }

	    #endregion

		private bool openAssignedPopupOnMouseClick;
		public bool OpenAssignedPopupOnMouseClick
		{
			get { return openAssignedPopupOnMouseClick; }
			set
			{
				openAssignedPopupOnMouseClick = value;
				RaisePropertyChanged("OpenAssignedPopupOnMouseClick");
			}
		}

		/// <summary>
		/// Delay that the model's HoverDelay returns when isHud is false; it is copied as is, with
		/// no range check.
		/// </summary>
		private int statsPopupOnHoverDelayInPopup;
		public int StatsPopupOnHoverDelayInPopup
		{
			get { return statsPopupOnHoverDelayInPopup; }
			set
			{
				statsPopupOnHoverDelayInPopup = value;
				RaisePropertyChanged("StatsPopupOnHoverDelayInPopup");
			}
		}

		/// <summary>
		/// Delay that the model's HoverDelay returns when isHud is true; like the popup delay, it
		/// is copied without any range check.
		/// </summary>
		private int statsPopupOnHoverDelayInHud;
		public int StatsPopupOnHoverDelayInHud
		{
			get { return statsPopupOnHoverDelayInHud; }
			set
			{
				statsPopupOnHoverDelayInHud = value;
				RaisePropertyChanged("StatsPopupOnHoverDelayInHud");
			}
		}

        private bool hideDefaultPopupIfAssigned;
        public bool HideDefaultPopupIfAssigned
        {
            get { return hideDefaultPopupIfAssigned; }
            set
            {
                hideDefaultPopupIfAssigned = value;
				RaisePropertyChanged("HideDefaultPopupIfAssigned");
            }
        }

		private bool closeOnLeftClick;
		public bool CloseOnLeftClick
		{
			get { return closeOnLeftClick; }
			set
			{
				closeOnLeftClick = value;
				RaisePropertyChanged("CloseOnLeftClick");
			}
		}
	}
}
