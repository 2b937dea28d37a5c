using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.Model;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace ZenreVex.App
{
    /// <summary>The main window: import, licence state, and the menu that opens the program's windows.</summary>
    public class MainWindowViewModel : ObservableObject
    {
        public ImportViewModel Import { get; } = new ImportViewModel();
        public SubscriptionViewModel Subscription { get; } = new SubscriptionViewModel();
        public RegistrationDialogViewModel Registration { get; } = new RegistrationDialogViewModel();

        public ICommand OpenReportsCommand { get; } = new RelayCommand(() => new ReportsWindow { DataContext = new ReportsWindowViewModel() }.Show());
        public ICommand OpenSessionsCommand { get; } = new RelayCommand(() => new SessionWindow { DataContext = new SessionsWindowViewModel() }.Show());
        public ICommand OpenRangeResearchCommand { get; } = new RelayCommand(() => new RangeResearchWindow { DataContext = new RangeResearchWindowViewModel() }.Show());
        public ICommand OpenHudEditorCommand { get; } = new RelayCommand(ShowEditor<HudProfile>);
        public ICommand OpenPopupEditorCommand { get; } = new RelayCommand(ShowEditor<PopupProfile>);
        public ICommand OpenFiltersCommand { get; } = new RelayCommand(ShowEditor<Filter>);
        public ICommand OpenSettingsCommand { get; } = new RelayCommand(() => new ConfigWindow().SetOpenInCenterMouse().Show());
        public ICommand OpenMarkedHandsCommand { get; } = new RelayCommand(MarkedHandsService.OpenMarkedHandsWindow);
        public ICommand OpenReplayerCommand { get; } = new RelayCommand(ShowLastHandInReplayer);

        /// <summary>Opens the entity's editor (through its registered editor service) on the first saved one, or a new one.</summary>
        private static void ShowEditor<T>() where T : MultiEntity, new() =>
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(Workflow.Get<Repository<T>>()?.ListObjects.FirstOrDefault() ?? Workflow.Get<FactoryWithDialogs<T>>().CreateObject());

        private static void ShowLastHandInReplayer()
        {
            var hand = "select hh_id, room_id, hh from handhistory order by hh_id desc limit 1".ExecuteQuery(HandsFromDatabaseProvider.ReadHand).CatchExceptions().FirstOrDefault();
            if (hand != null)
                ReplayerService.ShowReplayer(hand, false, null);
        }
    }
}
