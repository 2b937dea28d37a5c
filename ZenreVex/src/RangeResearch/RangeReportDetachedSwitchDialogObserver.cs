/*
 * Handles a profile switch made inside a detached range report popup: it closes that window, opens
 * a new detached popup carrying the chosen profile, then saves the profile as the report default.
 */
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    public partial class RangeReportDetachedSwitchDialogObserver : ISwitchProfileDialogObserver
    {
        public RangeReportResultViewModel RangeReportResultViewModel;
        public Window PopupWindow;

        public void OnProfileSwitched(Model.GameTypeOption gameType, int profileId)
        {
            this.PopupWindow?.Close();
            
            this.RangeReportResultViewModel.OpenPopupDetached(
                this.RangeReportResultViewModel.StatisticsViewContext.Do(x => x.PopupProfile = profileId.GetEntity<Model.PopupProfile>()));

            // Saved so that later report loads start with this profile.
            ConfigRangeResearch.I.ReportPopupProfileId = profileId;
            ConfigRangeResearch.I.Save();
        }
    }
}
