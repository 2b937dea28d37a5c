/*
 * Backs one range report in a list. Selecting the report loads its stat data once, on a worker
 * thread if the result does not already hold it, and builds the context and view data that the
 * attached popup binds to. The popup profile comes from the saved range research setting, else the
 * game type's configured profile, else the first stored profile. Detaching opens a movable,
 * topmost window with its own observer, and a switch there replaces that window; a switch in the
 * attached popup instead rebuilds the context. Both switch paths save the chosen profile id.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    public partial class RangeReportResultViewModel : ObservableObject, ISwitchProfileDialogObserver
    {
        /// <summary>
        /// The header supplies the report id and game type option id used for loading; Data may
        /// already hold the stats.
        /// </summary>
        public readonly RangeReportResult Result;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
        }

        /// <summary>
        /// Displays progress ring or not
        /// </summary>
        private bool _IsLoading;

        public bool IsLoading
        {
            get => this._IsLoading;
            set
            {
                this._IsLoading = value;
                this.RaisePropertyChanged(nameof(this.IsLoading));
            }
        }

        /// <summary>
        /// Not loaded at the start
        /// </summary>
        private bool _IsLoaded = false;

        public bool IsLoaded
        {
            get => this._IsLoaded;
            set
            {
                this._IsLoaded = value;
                this.RaisePropertyChanged(nameof(this.IsLoaded));
            }
        }

        /// <summary>
        /// Selection state of the report in the list
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Selection state of the report in the list
        /// </summary>
        public bool IsSelected
        {
            get => this._isSelected;
            set
            {
                // Equal values return early, so a repeated binding raises no change and triggers
                // no load.
                if (this._isSelected == value)
                {
                    return;
                }

                this._isSelected = value;

                this.RaisePropertyChanged(nameof(this.IsSelected));

                // Only a change to selected starts loading; deselecting keeps the loaded data.
                if (!value)
                {
                    return;
                }

                this.LoadAndShow();
            }
        }
        
        /// <summary>
        /// Represents actual popup that shows player's stats
        /// </summary>
        private StatisticsViewData _StatisticsViewData;

        /// <summary>
        /// Represents actual popup that shows player's stats
        /// </summary>
        public StatisticsViewData StatisticsViewData
        {
            get => this._StatisticsViewData;
            set
            {
                this._StatisticsViewData = value;
                this.RaisePropertyChanged(nameof(this.StatisticsViewData));
            }
        }

        /// <summary>
        /// For the report popup
        /// </summary>
        private StatisticsViewContext _StatisticsViewContext;

        /// <summary>
        /// For the report popup
        /// </summary>
        public StatisticsViewContext StatisticsViewContext
        {
            get => this._StatisticsViewContext;
            set
            {
                this._StatisticsViewContext = value;
                this.RaisePropertyChanged(nameof(this.StatisticsViewContext));
            }
        }

        /// <summary>
        /// Command to detach report popup
        /// </summary>
        public ICommand DetachCommand => new RelayCommand(this.Detach, () => this.StatisticsViewContext?.PopupProfile != null);
        
        /// <summary>
        /// Show whole loading process
        /// </summary>
        private async void LoadAndShow()
        {
            if (!this.IsLoaded)
            {
                if (!this.IsLoading)
                {
                    try
                    {
                        await this.LoadAsync();
                    }
                    catch (Exception)
                    {
                        // A failed load leaves the report unloaded, so selecting it again retries.
                        this.IsLoading = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads report data from DB
        /// </summary>
        public async Task LoadAsync()
        {
            // Both flags change before the first await, so a concurrent selection sees the load in
            // progress.
            this.IsLoading = true;
            this.IsLoaded = false;

            // Stats already on the result are reused; otherwise GetResultData runs through
            // StartNew, and a null result leaves the stats null.
            GameTypeStatData lGameTypeStatData = this.Result.Data?.Data;
            if (lGameTypeStatData == null)
            {
                var lTask = Task<RangeReportResultData>.Factory.StartNew(this.GetResultData);
                lGameTypeStatData = (await lTask)?.Data;
            }

            GameTypeOption lGameTypeOption = ConfigGameTypes.I.GetGameType(this.Result.Header.Report.GameTypeOptionId);

            // The profile falls back in this order: the saved report profile id, the game type's
            // configured profile, then the first profile in the repository. With this view model
            // as observer, switches in the attached popup come back to OnProfileSwitched.
            this.StatisticsViewContext = new StatisticsViewContext
            {
                IsRangeResearchReport = true,
                IsAttachedRangeReseachReport = true,
                PopupProfile = ConfigRangeResearch.I.ReportPopupProfileId.GetEntity<PopupProfile>() ??
                               ConfigGameTypes.I.GetPopupProfileId(lGameTypeOption.GameType).GetEntity<PopupProfile>() ??
                               Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault(),
                ISwitchProfileDialogObserver = this
            };

            // The same view data object is later handed to every detached popup opened from here.
            this.StatisticsViewData = new StatisticsViewData
            {
                GameTypeOption = lGameTypeOption,
                GameTypeStatData = lGameTypeStatData
            };

            // Reached only on success; on an exception LoadAndShow resets IsLoading, and IsLoaded
            // stays false.
            this.IsLoaded = true;
            this.IsLoading = false;
        }

        /// <summary>
        /// Detach report popup so that user could locate it any place he/she wants
        /// </summary>
        public void Detach()
        {
            // Before a load there is no context or view data to open a popup with.
            if (!this.IsLoaded)
            {
                return;
            }

            this.OpenPopupDetached(this.StatisticsViewContext);
        }

        /// <summary>
        /// Opens popup that have been detached from the parent window and could be moved freely
        /// </summary>
        public void OpenPopupDetached(StatisticsViewContext context)
        {
            // Each detached window gets its own observer, which gets the window after creation so
            // it can close it on a switch.
            var switchDialogObserver = new RangeReportDetachedSwitchDialogObserver {RangeReportResultViewModel = this};
            // The flags are set on a clone of the current context, not on the context the attached
            // popup uses. The detached flag and observer are then applied to that clone.
            MainPopupLogical lMainPopupLogical = new MainPopupLogical(this.StatisticsViewData, this.StatisticsViewContext.Clone()
                    .Do(x => x.IsAttachedRangeReseachReport = false)
                    .Do(x => x.ISwitchProfileDialogObserver = switchDialogObserver),
                this.StatisticsViewContext.PopupProfile);
            PopupWindowLogical lPopupWindowLogical = new PopupWindowLogical(lMainPopupLogical) {PinOnMoved = false};

            var lWindow = ((System.Windows.Window)lPopupWindowLogical.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);
            switchDialogObserver.PopupWindow = lWindow;
            lPopupWindowLogical.RootView = lWindow;

            ManualTreeHelper.SetLogicalView(lWindow, lPopupWindowLogical);
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(lWindow, -50d, -75d);
            PopupHelper.SetIsMainPopup(lWindow, true);
            ManualPopupHelper.InitializePopup(lWindow, lPopupWindowLogical, lMainPopupLogical, 0);
            lWindow.Topmost = true;
            lWindow.Show();
        }

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // The id is saved first, then a fresh attached context replaces the old one, and its
            // setter raises a change so bindings see the new profile.
            ConfigRangeResearch.I.ReportPopupProfileId = profileId;
            ConfigRangeResearch.I.Save();
            this.StatisticsViewContext = new StatisticsViewContext()
            {
                IsRangeResearchReport = true,
                IsAttachedRangeReseachReport = true,
                PopupProfile = profileId.GetEntity<PopupProfile>(),
                ISwitchProfileDialogObserver = this
            };
        }

        /// <summary>
        /// Loads report data from db
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RangeReportResultData GetResultData()
        {
            return Workflow.Get<IRangeResearchDbService>().GetReportData(this.Result.Header.Report.Id, this.Result.Header.Report.GameTypeOptionId, null);
        }
    }
}
