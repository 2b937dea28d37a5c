using System;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Edits the players list's cash filter in place; Apply saves it and tells the list, Reset widens every range again.
    /// </summary>
    public class PlayersCashFilterViewModel : ObservableObject
    {
        public event Action<PlayersCashFilter> CashFilterChanged = _ => { };

        public PlayersCashFilter Filter => ConfigPlayersList.I.PlayersCashFilter;

        public RelayCommand ApplyCommand { get; }
        public RelayCommand ResetCommand { get; }

        public PlayersCashFilterViewModel()
        {
            ApplyCommand = new RelayCommand(Apply);
            ResetCommand = new RelayCommand(ResetExecute);
        }

        public void Apply()
        {
            ConfigPlayersList.I.Save();
            CashFilterChanged(Filter);
        }

        public void ResetExecute()
        {
            ConfigPlayersList.I.PlayersCashFilter = new PlayersCashFilter();
            RaisePropertyChanged(nameof(Filter));
            Apply();
        }
    }

    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        public event Action<PlayersTournametnsFilter> TournamentsFilterChanged = _ => { };

        public PlayersTournametnsFilter Filter => ConfigPlayersList.I.PlayersTournamentsFilter;

        public RelayCommand ApplyCommand { get; }
        public RelayCommand ResetCommand { get; }

        public PlayersTournamentsFilterViewModel()
        {
            ApplyCommand = new RelayCommand(Apply);
            ResetCommand = new RelayCommand(ResetExecute);
        }

        public void Apply()
        {
            ConfigPlayersList.I.Save();
            TournamentsFilterChanged(Filter);
        }

        public void ResetExecute()
        {
            ConfigPlayersList.I.PlayersTournamentsFilter = new PlayersTournametnsFilter();
            RaisePropertyChanged(nameof(Filter));
            Apply();
        }
    }
}
