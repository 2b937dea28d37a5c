/*
 * Edits a range-research report's settings and builds, rebuilds, stops and opens its results.
 * SetModel copies the stored report into editable properties and child view models, and shows the
 * header of any saved result; GetModel writes the settings back. The handlers wired in the
 * constructor save the report whenever a filter property, the base stats range or the expression
 * changes. A build runs RangeReportBuilder under a cancellation token that Stop cancels, then
 * saves the result on a background task and exposes it as a RangeReportResultViewModel. Opening
 * loads the saved data off the UI thread and shows it in a topmost popup window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.RangeResearch
{
	public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
	{
		#region Fields

		private readonly IRangeResearchDbService rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
		private bool isNameInEditMode;
		private BaseStatsRangeViewModel baseStatsRange;
		private StatisticalExpressionViewModel expression;
		private bool isFish;
		private bool isReg;
		private ColorMarker colorMarker;
		private GameTypeOption gameType;
		private ProgressViewModel buildProgress;
		private bool hasReportResult;
		private string buildProgressResult;
		private PopupProfile popupProfile;
		private Rooms room;
		private bool isOpeningReport;
		private double loadReportProgressPercents;
		private RangeReportResultViewModel result;
		private bool isReportTabSelected;
		private CancellationTokenSource cancellationTokenSource;

		#endregion Fields

		public RangeReportViewModel(RangeReport model) : base(model)
		{
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
			AvailableRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>().ToList();
			FillColorMarkers();
			FillPopupProfiles();
			// This handler is attached after FillColorMarkers, so the ColorMarker it assigns there
			// does not trigger a save.
			PropertyChanged += RangeReport_PropertyChanged;
			// BaseStatsRange and Expression must already be non-null here; in this class only
			// SetModel assigns them.
			BaseStatsRange.Changed += BaseStatsRange_ViewModelChanged;
			Expression.PropertyChanged += Expression_PropertyChanged;
		}

		#region Overrides

		public override void SetModel(RangeReport model)
		{
			base.SetModel(model);

			BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange, true, null);
			Expression = new StatisticalExpressionViewModel(model.Expression, true, null) { ShouldBeBoolean = true };
			IsReg = model.IsReg;
			IsFish = model.IsFish;
			// Guid.Empty means no marker, and an id not found in the configuration also gives
			// null.
			ColorMarker = model.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId) : null;
			// An id of 0 means no game type; both that and an unknown id fall back to the first
			// configured type, which is null when none exist, and then the build commands stay
			// disabled.
			GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.GetGameType(model.GameTypeOptionId) : null;
			if (GameType == null)
			{
				GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();
			}
			PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
			// A null stored room means every room, shown as Rooms.AllRooms; GetModel maps it back
			// to null.
			Room = model.Room ?? Rooms.AllRooms;
			// A header exists only for a report built and saved before, so its player counts are
			// shown and the build command is replaced by rebuild.
			var reportHeader = rangeResearchDbService.GetReportHeader(model.Id);
			if (reportHeader != null)
			{
				// For 12 loaded out of 3400 processed this reads "12/3400" followed by the
				// localized players-found text.
				BuildProgressResult = String.Format("{0}/{1} {2}", reportHeader.PlayersLoaded, reportHeader.PlayersProcessed, Properties.RangeResearch.PlayersFound);
				HasReportResult = true;
				Result = new RangeReportResultViewModel(new RangeReportResult { Header = reportHeader });
			}
		}

		public override RangeReport GetModel(RangeReport model)
		{
			base.GetModel(model);

			// The placeholder marker with a null Color inserted by FillColorMarkers maps to
			// Guid.Empty, so choosing it clears the stored marker.
			model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
			model.BaseStatsRange = BaseStatsRange.GetModel();
			model.Expression = Expression.GetModel();
			model.IsReg = IsReg;
			model.IsFish = IsFish;
			// GameType must be non-null here, or this line throws.
			model.GameTypeOptionId = GameType.Id;
			model.Room = Room == Rooms.AllRooms ? null : (Rooms?)Room;
			// 0 is stored when no profile is selected; SetModel then falls back to the first
			// profile in the repository.
			model.PopupProfileId = PopupProfile?.Id ?? 0;
			return model;
		}
		#endregion Overrides

		#region Properties

		public List<ColorMarker> AvailableColorMarkers { get; set; }

		public List<GameTypeOption> AvailableGameTypes { get; set; }

		public List<PopupProfile> AvailableProfiles { get; set; }
		public List<Rooms> AvailableRooms { get; set; }

		public bool IsNameInEditMode
		{
			get { return isNameInEditMode; }
			set
			{
				isNameInEditMode = value;
				RaisePropertyChanged(() => IsNameInEditMode);
			}
		}

		public BaseStatsRangeViewModel BaseStatsRange
		{
			get { return baseStatsRange; }
			set
			{
				baseStatsRange = value;
				RaisePropertyChanged(() => BaseStatsRange);
			}
		}

		public StatisticalExpressionViewModel Expression
		{
			get { return expression; }
			set
			{
				expression = value;
				RaisePropertyChanged(() => Expression);
			}
		}

		public bool IsFish
		{
			get { return isFish; }
			set
			{
				isFish = value;
				RaisePropertyChanged(() => IsFish);
			}
		}

		public bool IsReg
		{
			get { return isReg; }
			set
			{
				isReg = value;
				RaisePropertyChanged(() => IsReg);
			}
		}

		public ColorMarker ColorMarker
		{
			get { return colorMarker; }
			set
			{
				colorMarker = value;
				RaisePropertyChanged(() => ColorMarker);
			}
		}

		public GameTypeOption GameType
		{
			get { return gameType; }
			set
			{
				gameType = value;
				RaisePropertyChanged(() => GameType);
			}
		}

		public ProgressViewModel BuildProgress
		{
			get { return buildProgress; }
			set
			{
				buildProgress = value;
				RaisePropertyChanged(() => BuildProgress);
			}
		}

		public bool HasReportResult
		{
			get { return hasReportResult; }
			set
			{
				hasReportResult = value;
				RaisePropertyChanged(() => HasReportResult);
			}
		}

		public string BuildProgressResult
		{
			get { return buildProgressResult; }
			set
			{
				buildProgressResult = value;
				RaisePropertyChanged(() => BuildProgressResult);
			}
		}

		public PopupProfile PopupProfile
		{
			get { return popupProfile; }
			set
			{
				popupProfile = value;
				RaisePropertyChanged(() => PopupProfile);
			}
		}

		public Rooms Room
		{
			get { return room; }
			set
			{
				room = value;
				RaisePropertyChanged(() => Room);
			}
		}

		public bool IsOpeningReport
		{
			get { return isOpeningReport; }
			set
			{
				isOpeningReport = value;
				RaisePropertyChanged(() => IsOpeningReport);
			}
		}

		public double LoadReportProgressPercents
		{
			get { return loadReportProgressPercents; }
			set
			{
				loadReportProgressPercents = value;
				RaisePropertyChanged(() => LoadReportProgressPercents);
			}
		}

		public RangeReportResultViewModel Result
		{
			get { return result; }
			set
			{
				result = value;
				RaisePropertyChanged(() => Result);
			}
		}

		public bool IsReportTabSelected
		{
			get { return isReportTabSelected; }
			set
			{
				isReportTabSelected = value;
				RaisePropertyChanged(() => IsReportTabSelected);
			}
		}
		#endregion Properties

		#region Commands

		public ICommand BuildReportCommand
		{
			// A new RelayCommand is made on each get; its CanExecute is re-run when
			// InvalidateRequerySuggested is called in BuildReportAsync.
			get { return new RelayCommand(BuildReport, CanBuildReport); }
		}

		public ICommand RebuildReportCommand
		{
			get { return new RelayCommand(RebuildReport, CanRebuildReport); }
		}

		public ICommand StopCommand
		{
			get { return new RelayCommand(Stop, CanStop); }
		}

		public ICommand OpenReportCommand
		{
			get { return new RelayCommand(OpenReport); }
		}
		#endregion Commands

		#region Private methods

		private async void OpenReport()
		{
			IsOpeningReport = true;
			RangeReportResultData reportResult = null;
			try
			{
				// LoadReportData runs on a thread-pool task so the UI stays responsive while
				// IsOpeningReport is true.
				reportResult = await Task.Factory.StartNew(LoadReportData);
			}
			catch (Exception)
			{
				// A failed load is reported as data that can't be loaded, and the report can be
				// opened again.
			}

			if (reportResult == null)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog("Can't load report data");
			}
			else
			{
				var statisticsData = new StatisticsViewData { GameTypeOption = GameType, GameTypeStatData = reportResult.Data };
				// With no selected profile, the profile configured for the game type is used.
				var popupProfile = PopupProfile ?? ConfigGameTypes.I.GetPopupProfileId(GameType.GameType).GetEntity<PopupProfile>();
				if (popupProfile == null)
				{
					Workflow.Get<IMessageDialogService>().ShowOkDialog(String.Format("No popup for \"{0}\"", GameType));
				}
				else
				{
					var viewContext = new StatisticsViewContext { IsRangeResearchReport = true, PopupProfile = popupProfile };
					var mainLogical = new MainPopupLogical(statisticsData, viewContext, popupProfile);
					var popupWindowLogical = new PopupWindowLogical(mainLogical) { PinOnMoved = false };

					var popup = ((Window)popupWindowLogical.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);
					popupWindowLogical.RootView = popup;
					ManualTreeHelper.SetLogicalView(popup, popupWindowLogical);
					WindowPositionHelper.SetToOpenNearMouseToFitMonitor(popup, -50, -75);
					PopupHelper.SetIsMainPopup(popup, true);
					ManualPopupHelper.InitializePopup(popup, popupWindowLogical, mainLogical, 0);
					popup.Topmost = true;
					popup.Show();
				}
			}
			IsOpeningReport = false;
		}

		private async void BuildReport()
		{
			if (ValidateReportSettings())
			{
				// The current settings are saved first so that the builder receives the stored
				// report.
				await BuildReportAsync(GetModel().SaveEntity());
			}
		}

		private async void RebuildReport()
		{
			if (ValidateReportSettings())
			{
				// Stored results are deleted on a background thread before the report is built
				// again.
				await Task.Factory.StartNew(DeleteReport);
				await BuildReportAsync(GetModel().SaveEntity());
			}
		}
		private async Task BuildReportAsync(RangeReport report)
		{
			BuildProgressResult = null;
			HasReportResult = false;
			// The total player count sizes the observer's progress.
			var count = Workflow.Get<PlayersRepository>().PlayersCount;
			var statsObserver = new RangeReportBuildObserver(count);
			BuildProgress = new ProgressViewModel(statsObserver);
			var builder = new RangeReportBuilder(statsObserver);
			CommandManager.InvalidateRequerySuggested();
			// Each build gets a new token source, and Stop cancels whichever source was created
			// last.
			var reportData = await builder.BuildReportAsync(report, (cancellationTokenSource = new CancellationTokenSource()).Token);
			RangeReportResult reportResult;
			reportResult = new RangeReportResult
			{
				Data = reportData,
				Header = new RangeReportResultHeader(report, reportData.PlayersFound, statsObserver.PlayersProcessedWhileFinding, statsObserver.LoadedPlayers)
			};
			statsObserver.OnSavingStarted();
			await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));
			statsObserver.OnSavingCompleted();
			BuildProgress.StopProgress();
			// A result is offered only when the builder returned data.
			if (reportResult.Data != null)
			{
				HasReportResult = true;
			}
			else
			{
				HasReportResult = false;
			}
			// For example "120/5000 <players found>, 00:03:21", with the elapsed build time as
			// hours, minutes and seconds.
			BuildProgressResult = string.Format("{0}/{1} {2}, {3}",
				statsObserver.LoadedPlayers,
				statsObserver.PlayersProcessedWhileFinding,
				Properties.RangeResearch.PlayersFound,
				statsObserver.ElapsedTime.ToString(@"hh\:mm\:ss"));
			CommandManager.InvalidateRequerySuggested();
			Result = new RangeReportResultViewModel(reportResult);
			// Selecting the new result view model brings the fresh report into view.
			Result.IsSelected = true;
		}


		private bool CanBuildReport()
		{
			// Build and rebuild exclude each other through HasReportResult; both need a game type
			// and no running build, and a null BuildProgress counts as not working.
			return CanAnythingReport()
				&& BuildProgress?.IsWorking != true
				&& !HasReportResult;
		}

		private bool CanRebuildReport()
		{
			return CanAnythingReport()
				&& BuildProgress?.IsWorking != true
				&& HasReportResult;
		}

		private void Stop()
		{
			// CanStop allows this only while a build is working, and every build creates the token
			// source first.
			cancellationTokenSource.Cancel();
		}

		private bool CanStop()
		{
			return BuildProgress?.IsWorking == true;
		}

		private RangeReportResultData LoadReportData()
		{
			// This view model is passed as the loading observer; its OnPlayerDataLoaded does
			// nothing.
			return Workflow.Get<IRangeResearchDbService>().GetReportData(Model.Id, GameType.Id, this);
		}

		private void DeleteReport()
		{
			Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
		}

		private bool CanAnythingReport()
		{
			return GameType != null;
		}

		private void FillColorMarkers()
		{
			AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
			// The entry with a null Color at index 0 stands for no marker and is chosen when none
			// is set.
			AvailableColorMarkers.Insert(0, new ColorMarker { Color = null });
			ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
		}

		private void FillPopupProfiles()
		{
			AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
		}

		private bool ValidateReportSettings()
		{
			// Building is refused while the database has no built hands.
			if (!HasBuiltHands())
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
				return false;
			}

			// An empty expression is accepted; an unverified one gets one verification attempt,
			// and the build stops if it still fails.
			if (!String.IsNullOrWhiteSpace(Expression.Value) && !Expression.IsVerified)
			{
				Expression.VerifyCommand.Execute(null);
				if (!Expression.IsVerified)
				{
					Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
					return false;
				}
			}
			return true;
		}

		private bool HasBuiltHands()
		{
			return DatabaseService.GetBuiltHandsCount() > 0;
		}

		#endregion Private methods

		#region Event handlers

		public void OnPlayerDataLoaded()
		{
		}

		private void ColorMarkerRepository_InvalidatedEvent(ConfigColorMarkers publisher)
		{
			// Rebuilding the list re-inserts the no-marker entry and keeps the current marker if
			// one is set.
			FillColorMarkers();
		}

		private void GameTypeRepository_InvalidatedEvent(ConfigGameTypes publisher)
		{
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
		}

		private void PopupProfile_Updated(PopupProfile entity)
		{
			FillPopupProfiles();
		}

		private void PopupProfile_Added(PopupProfile obj)
		{
			FillPopupProfiles();
		}

		private void PopupProfile_Deleted(PopupProfile obj)
		{
			FillPopupProfiles();
		}

		private void RangeReport_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these five properties trigger a save; other settings, such as PopupProfile,
			// reach storage with the next save.
			if (e.PropertyName == nameof(IsFish)
				|| e.PropertyName == nameof(ColorMarker)
				|| e.PropertyName == nameof(GameType)
				|| e.PropertyName == nameof(Room)
				|| e.PropertyName == nameof(IsReg))
			{
				GetModel().SaveEntity();
			}
		}

		private void BaseStatsRange_ViewModelChanged(BaseStatsRangeViewModel obj)
		{
			// Any change to the base stats range saves the whole report through GetModel.
			GetModel().SaveEntity();
		}

		private void Expression_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every property change on the expression, not only its text, saves the report.
			GetModel().SaveEntity();
		}

		#endregion Event handlers
	}
}
