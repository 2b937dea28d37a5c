/*
 * Backs a dialog where the user picks a single player or a player alias, stores the choice in
 * ConfigPlayerDialog and tells an optional observer. Every selection path first calls
 * CanChangeSelection, which refuses while a manual import runs. The alias list is seeded from the
 * repository and then kept in step by create, save and delete events matched by Id. The
 * recent-players list is rebuilt from the config whenever that singleton changes and is emptied
 * when a manual import stops.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
    public class PlayerDialogViewModel : ObservableObject
    {
        private readonly IPlayerDialogObserver observer;
        private PlayersRepository playersRepository;
        private ObservableCollection<PlayerAliasViewModel> aliases;
        private ObservableCollection<NicknameRoom> lastSelectedPlayers;
        private object selectedObject;
        private bool isOpened;
        private ImportStateProvider importStateProvider;

        public PlayerDialogViewModel(IPlayerDialogObserver observer)
        {
            this.observer = observer;
            playersRepository = PlayersRepository.I;
            importStateProvider = Workflow.Get<ImportStateProvider>();
            // The Aliases setter raises no PropertyChanged, so the collection is filled here and
            // afterwards only edited in place by the alias events subscribed below.
            Aliases = Workflow.Get<Repository<PlayerAlias>>().ListObjects.Select(x => new PlayerAliasViewModel(x)).ToObservableCollection();
            UpdateLastSelectedPlayers();
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(OnAliasAdded);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAliasChanged);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnAliasDeleted);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigPlayerDialog>>().Subscribe(OnConfigCompleted);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnImportCompleted);
        }

        public ObservableCollection<PlayerAliasViewModel> Aliases
        {
            get => aliases;
            set => aliases = value;
        }

        public ObservableCollection<NicknameRoom> LastSelectedPlayers
        {
            get => lastSelectedPlayers;
            set
            {
                lastSelectedPlayers = value;
                RaisePropertyChanged(() => LastSelectedPlayers);
            }
        }

        public object SelectedObject
        {
            get => selectedObject;
            set
            {
                selectedObject = value;
                // Any new selection closes the dialog, and the check skips a redundant IsOpened
                // notification when the dialog is already closed.
                if (IsOpened)
                {
                    IsOpened = false;
                }
                RaisePropertyChanged(() => SelectedObject);
            }
        }
        
        /// <summary>
        /// An object that already implements IPlayersProvider is used as is and an alias view model
        /// yields its model. Anything else, including null, gives null.
        /// </summary>
        public IPlayersProvider SelectedPlayersProvider
        {
            get
            {
                if (SelectedObject is IPlayersProvider provider)
                    return provider;

                if (SelectedObject is PlayerAliasViewModel vm)
                    return vm.GetModel();

                return null;
            }
        }

        
        /// <summary>
        /// Тру значит мы должны показать, фолс спрятать
        /// </summary>
        public bool IsOpened
        {
            get => isOpened;
            set
            {
                isOpened = value;
                RaisePropertyChanged(() => IsOpened);
            }
        }

        public ICommand ChoosePlayerCommand => new RelayCommand(ChosePlayer);
        public ICommand EditAliasesCommand => new RelayCommand(EditAliases);
        /// <summary>
        /// Each read builds a new command. These commands disable themselves for the current
        /// selection: the alias one compares references, the player one uses Equals.
        /// </summary>
        public RelayCommand<PlayerAliasViewModel> SelectAliasCommand => 
            new RelayCommand<PlayerAliasViewModel>(SelectAlias, x => SelectedObject != x);
        public RelayCommand<NicknameRoom> SelectPlayerCommand =>
            new RelayCommand<NicknameRoom>(SelectPlayer, x => !Equals(SelectedObject, x));

        private void ChosePlayer()
        {
            if (!CanChangeSelection()) return;

            var playerOrAlias = SearchPlayerService.ShowSearchPlayerDialog();
            // The import state is checked again because it may change while the search dialog is
            // shown.
            if (!CanChangeSelection()) return;
            // A null search result or the player already selected leaves everything unchanged.
            if (playerOrAlias == null || Equals(playerOrAlias.Value, SelectedObject)) return;
            
            SelectPlayer(playerOrAlias.Value);
        }

        private void SelectAlias(PlayerAliasViewModel model)
        {
            if (!CanChangeSelection()) return;

            SelectedObject = model;
            // The config is updated and saved before the observer runs, and the observer gets the
            // entity looked up by Id rather than the view model's model.
            ConfigPlayerDialog.I.OnAliasSelected(model.Model.Id);
            ConfigPlayerDialog.I.Save();
            observer?.OnPlayerAliasSelected(MultyEntityExtensions.GetEntity<PlayerAlias>(model.Model.Id));
        }

        private void SelectPlayer(NicknameRoom nicknameRoom)
        {
            // Reselecting the current player returns before the import check, so no import warning
            // appears for a no-op.
            if (Equals(nicknameRoom, SelectedObject)) return;
            if (!CanChangeSelection()) return;
            SelectedObject = nicknameRoom;
            
            ConfigPlayerDialog.I.OnPlayerSelected(nicknameRoom);
            ConfigPlayerDialog.I.Save();
            observer?.OnPlayerSelected(nicknameRoom);
            // The chosen player leaves the recent list, which matches the filter in
            // UpdateLastSelectedPlayers.
            LastSelectedPlayers.RemoveIfExists(nicknameRoom);
        }

        private void UpdateLastSelectedPlayers()
        {
            // Keeps config order and drops the current selection and any player the repository no
            // longer contains. For example, five saved players with one selected and one unknown
            // yield three.
            LastSelectedPlayers = ConfigPlayerDialog.I.LastSelectedPlayers.Where(x => !Equals(x, SelectedObject) && playersRepository.ContainsPlayer(x)).ToObservableCollection();
        }

        private void EditAliases()
        {
            // Opens the config window or activates an existing one, finds its ConfigView and
            // selects the aliases tab, and only then closes this dialog.
            OpenWindowHelper.OpenWindowOrActivate(() =>
                    new ConfigWindow().SetOpenInCenterMouse())
                .Content.Cast<FrameworkElement>()
                .FindChild<ConfigView>().AliasesTab.IsSelected = true;

            IsOpened = false;
        }

        public IEnumerable<NicknameRoom> GetSelectedPlayers()
        {
            // Returns null when nothing is selected or the selection gives no players provider.
            return SelectedPlayersProvider?.GetPlayers();
        }

        private bool CanChangeSelection()
        {
            // Shows a message and returns false, and every caller then stops without touching the
            // selection.
            if (importStateProvider.IsManualImportRunning)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(MainWindow.YouCantCangePlayerDuringImport);
                return false;
            }

            return true;
        }

        private void OnAliasAdded(PlayerAlias model)
        {
            Aliases.Add(new PlayerAliasViewModel(model));
        }

        private void OnAliasChanged(PlayerAlias model)
        {
            // Only the first view model with a matching Id is updated, and an unknown Id is
            // ignored.
            foreach (var y in Aliases)
            {
                if (y.Model.Id == model.Id)
                {
                    y.SetModel(model);
                    break;
                }
            }
        }

        private void OnAliasDeleted(PlayerAlias model)
        {
            Aliases.Remove(x => x.Model.Id == model.Id);
        }

        private void OnConfigCompleted(ConfigPlayerDialog config)
        {
            // The rebuild goes through DispatcherHelper.InvokeIfNotSTA at Normal priority because
            // the new collection replaces a bound property.
            DispatcherHelper.InvokeIfNotSTA(UpdateLastSelectedPlayers, DispatcherPriority.Normal);
        }
        
        private void OnImportCompleted(object _)
        {
            // Only empties the recent list, and the list is refilled on the next config change.
            LastSelectedPlayers?.Clear();
        }

        private void OnPositionChanged(object obj)
        {
            UpdateLastSelectedPlayers();
        }
    }
}
