/*
 * Counts the filters in the repository, how many are referenced by popup profiles, HUD profiles
 * and filter groups, and how many are unused, and exposes these counts as bindable properties. It
 * also offers a command that deletes unused filters. UpdateCounts fills the counts and then asks
 * WPF to re-query command state, so the delete command's enabled state follows UnusedFilters.
 * Deletion is refused while editor windows are open and asks for confirmation. It then removes
 * unused filters and empty filter directories on background tasks and recounts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Properties;

namespace ZenreVex.Config
{
    public class FiltersMaintainaceViewModel : ObservableObject, ILoadedObserver
    {
        public FiltersMaintainaceViewModel()
        {
            // The command's CanExecute reads UnusedFilters, which stays 0 until UpdateCounts runs,
            // so the command starts disabled.
            deleteUnusedFilters = new RelayCommand(DeleteUnusedFiltersExecute, CanDeleteUnusedFilters);
        }

        private int totalFilters;
        private int filtersInPopups;
        private int filtersInHuds;
        private int filtersInGroups;
        private int unusedFilters;
        private bool isBusy;
        private ICommand deleteUnusedFilters;

        public int TotalFilters {
            get => totalFilters;
            set {
                totalFilters = value;
                RaisePropertyChanged("TotalFilters");
            }
        }

        public int FiltersInPopups {
            get => filtersInPopups;
            set {
                filtersInPopups = value;
                RaisePropertyChanged("FiltersInPopups");
            }
        }

        public int FiltersInHuds {
            get => filtersInHuds;
            set {
                filtersInHuds = value;
                RaisePropertyChanged("FiltersInHuds");
            }
        }

        public int FiltersInGroups {
            get => filtersInGroups;
            set {
                filtersInGroups = value;
                RaisePropertyChanged("FiltersInGroups");
            }
        }

        public int UnusedFilters {
            get => unusedFilters;
            set {
                unusedFilters = value;
                RaisePropertyChanged("UnusedFilters");
            }
        }

        public bool IsBusy {
            get => isBusy;
            set {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ICommand DeleteUnusedFilters {
            get => deleteUnusedFilters;
            set => deleteUnusedFilters = value;
        }

        public async void DeleteUnusedFiltersExecute()
        {
            // Deletion is refused while any EditorWindow or FilterEditorWindow is open; the user
            // only sees an OK dialog and nothing is removed.
            bool closeEditors =
                AppWindowsHelper.FindWindows(x => x is EditorWindow || x is FilterEditorWindow).Any();

            if (closeEditors)
            {
                Workflow.Get<IMessageDialogService>()
                    .ShowOkDialog(Properties.Config.CloseEditorWindows);

                return;
            }

            // Only an explicit Yes continues; No, Cancel or dismissing the dialog returns before
            // IsBusy is set.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
                    Properties.Common.AreYouSure, false) != MessageBoxResult.Yes)
                return;

            IsBusy = true;

            await Task.Factory.StartNew(() => UnusedEntitiesHelper.RemoveUnusedFilters());

            // The tasks are awaited in sequence, so the empty-directory sweep of the filter folder
            // starts only after filter removal has finished.
            await Task.Factory.StartNew(() => DirectoryHelper.RemoveEmptyDirectories(PathsProvider
                .GetAbsoluteDir<Filter>()));

            // Recounting refreshes the figures and, through its requery call, the delete command's
            // enabled state.
            await UpdateCounts();

            IsBusy = false;
        }

        public void OnLoaded()
        {
            IsBusy = true;
            UpdateCounts();
            IsBusy = false;
        }

        public async Task UpdateCounts()
        {
            // The total is read on the calling thread; the other counts run on thread-pool tasks
            // awaited one after another.
            TotalFilters = Workflow.Get<Repository<Filter>>().ListObjects.Count;

            // Distinct makes a filter shared by several profiles count once: profiles using {1,2}
            // and {2,3} give 3.
            FiltersInPopups = await Task.Factory.StartNew(() =>
                Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany(x =>
                    x.Popup.GetFiltersToImportWithDependancies()).Distinct().Count());

            FiltersInHuds = await Task.Factory.StartNew(() =>
                Workflow.Get<Repository<HudProfile>>().ListObjects.SelectMany(x =>
                    x.Popup.GetFiltersToImportWithDependancies()).Distinct().Count());

            // Groups are counted by distinct FilterId, so two groups pointing at the same filter
            // add 1.
            FiltersInGroups = await Task.Factory.StartNew(() =>
                Workflow.Get<Repository<FilterGroup>>().ListObjects.Select(x => x.FilterId).Distinct()
                    .Count());

            UnusedFilters = await Task.Factory.StartNew(() =>
                UnusedEntitiesHelper.GetUnsedFilters().Count());

            //force DelegateCommand CanExecuteChanged event
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanDeleteUnusedFilters()
        {
            // A count of 0 disables the delete command.
            return UnusedFilters > 0;
        }
    }
}
