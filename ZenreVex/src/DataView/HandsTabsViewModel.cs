/*
 * Splits a list of ReportHandData into three HandsTabViewModel tabs: all hands, big losses and big
 * wins, as judged by an IBigPotPolicy. It also tracks which tab is selected. Each tab's Selected
 * event is routed into SelectedTab, and the first tab is selected during construction. The
 * background colour comes from ConfigHandView and follows its change event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Properties;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    public class HandsTabsViewModel : ObservableObject
    {
        private readonly IPlayersProvider _players;
        private readonly IBigPotPolicy _bigPotPolicy;

        private ObservableCollection<HandsTabViewModel> _tabs;
        private HandsTabViewModel _selectedTab;
        private string _background;

        private HandsCache _cache;

        public ObservableCollection<HandsTabViewModel> Tabs
        {
            get => _tabs;
            set
            {
                _tabs = value;
                RaisePropertyChanged(nameof(Tabs));
            }
        }

        public HandsTabViewModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
            }
        }

        public string Background
        {
            get => _background;
            set
            {
                _background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        public HandsTabsViewModel(List<ReportHandData> reportHandDatas, IPlayersProvider players, PlayersStatisticsData psd, IBigPotPolicy bigPotPolicy)
        {
            _players = players;
            // A null policy falls back to BitPotPolicyByPotSize.
            _bigPotPolicy = bigPotPolicy ?? new BitPotPolicyByPotSize();
            // Uses a HandsCache registered with Workflow when one exists, otherwise creates a new
            // one; all three tabs receive this same cache.
            _cache = Workflow.Get<HandsCache>() ?? new HandsCache();
            Background = ConfigHandView.I.BackgroundColor;
            // Null input becomes an empty list, so the three tabs are still created and Tabs[0]
            // below always exists.
            Tabs = CreateTabs(reportHandDatas ?? new List<ReportHandData>());
            // Subscribing has to come before the selection below; otherwise the Selected event
            // raised by Tabs[0] would find no handler and SelectedTab would stay null.
            foreach (var tab in Tabs)
                SubscribeToTab(tab);
            Tabs[0].IsSelected = true;
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigHandView>>().Subscribe(OnConfigHandViewChanged);
        }

        private ObservableCollection<HandsTabViewModel> CreateTabs(List<ReportHandData> reportHandDatas)
        {
            // Each tab gets its own list, so sorting inside one tab does not reorder the lists of
            // the other tabs.
            var allHands = new List<ReportHandData>();
            var biggestWins = new List<ReportHandData>();
            var biggestLosses = new List<ReportHandData>();

            foreach (var reportHandData in reportHandDatas)
            {
                allHands.Add(reportHandData);

                // Because of the else, a hand the policy rates as both a big win and a big loss is
                // placed only among the wins; a hand that is neither appears only in all hands.
                if (_bigPotPolicy.IsBigWin(reportHandData))
                {
                    biggestWins.Add(reportHandData);
                }
                else if (_bigPotPolicy.IsBigLoss(reportHandData))
                {
                    biggestLosses.Add(reportHandData);
                }
            }

            // Each initializer goes through a sorting direction setter, which sorts that tab's
            // list and creates its Hands. The losses tab uses AmountWon as its key and the wins
            // tab uses -AmountWon. The order of the entries here makes Tabs[0] the all-hands tab.
            var result = new ObservableCollection<HandsTabViewModel>
            {
                new HandsTabViewModel(Properties.Poker.AllHands, allHands, _cache, _players)
                {
                    DatePlayerSortDirection = ListSortDirection.Descending
                },
                new HandsTabViewModel(Properties.Poker.BiggetstLosses, biggestLosses, _cache, _players)
                {
                    NetWonSortDirection = ListSortDirection.Descending
                },
                new HandsTabViewModel(Properties.Poker.BiggestWins, biggestWins, _cache, _players)
                {
                    NetWonSortDirection = ListSortDirection.Ascending
                }
            };

            return result;
        }

        private void SubscribeToTab(HandsTabViewModel vm)
        {
            vm.Selected += OnSelected;
        }

        private void OnSelected(HandsTabViewModel tab)
        {
            SelectedTab = tab;
        }

        private void OnConfigHandViewChanged(ConfigHandView configHandViewModel)
        {
            Background = configHandViewModel.BackgroundColor;
        }
    }
}
