/*
 * Backs one tab of hand records. It keeps a caller-supplied list of ReportHandData, sorts it by
 * date, by net won, or by net won plus the all-in EV difference, and after each sort publishes a
 * new DelayedLoadingHandsViewModel built from the sorted hand ids. The three sorting direction
 * properties exclude each other: setting one to a non-null value clears the other two and triggers
 * the re-sort. Selecting the tab raises Selected for the owning collection, while deselecting it
 * cancels CancellationTokenSource if IsLoading is set. The date text colour follows ConfigHandView
 * changes through the event aggregator.
 */
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    public class HandsTabViewModel : ObservableObject
    {
        private string _header;
        private List<int> _allHandIds;
        private int _totalHandsCount = -1;
        /// <summary>
        /// This is the caller's own list instance, not a copy; SortListAndSetInCollection reorders
        /// it through SortBy and then reads the hand ids from it.
        /// </summary>
        private readonly List<ReportHandData> _sourceList;
        private readonly IHandsProvider _iHandsProvider;
        private readonly IPlayersProvider _players;
        private CancellationTokenSource _tokenSource;
        private DelayedLoadingHandsViewModel _handsDataDelayedLoading;
        private ListCollectionView _handsView;
        private bool _isLoaded;
        private bool _isLoading;
        /// <summary>
        /// Starts from the current ConfigHandView colour and is refreshed later by
        /// OnConfigHandViewChanged.
        /// </summary>
        private string _dateTimeForeground = ConfigHandView.I.InfoColor;
        private ListSortDirection? _dateSortDirection;
        private ListSortDirection? _netWonSortDirection;
        private ListSortDirection? _evNetWonSortDirection;
        private ListSortDirection? _datePlayerSortDirection;
        private bool _isSelected;
        /// <summary>
        /// Starts true, and SortListAndSetInCollection forces it back to true after every re-sort.
        /// </summary>
        private bool _isScrolledToUp = true;
        public event Action<HandsTabViewModel> Selected;

        public string Header
        {
            get => _header;
            set => _header = value;
        }

        public CancellationTokenSource CancellationTokenSource
        {
            get => _tokenSource;
            set => _tokenSource = value;
        }

        public DelayedLoadingHandsViewModel Hands
        {
            get => _handsDataDelayedLoading;
            set
            {
                _handsDataDelayedLoading = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        public ListCollectionView HandsView
        {
            get => _handsView;
            set
            {
                _handsView = value;
                RaisePropertyChanged(nameof(HandsView));
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                _isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public string DateTimeForeground
        {
            get => _dateTimeForeground;
            set
            {
                _dateTimeForeground = value;
                RaisePropertyChanged(nameof(DateTimeForeground));
            }
        }

        /// <summary>
        /// Unlike the three directions below, this one only notifies; it never re-sorts and never
        /// clears the others.
        /// </summary>
        public ListSortDirection? DateSortDirection
        {
            get => _dateSortDirection;
            set
            {
                _dateSortDirection = value;
                RaisePropertyChanged(nameof(DateSortDirection));
            }
        }

        public ListSortDirection? NetWonSortDirection
        {
            get => _netWonSortDirection;
            set
            {
                _netWonSortDirection = value;
                RaisePropertyChanged(nameof(NetWonSortDirection));

                // The null check skips sorting when a direction is cleared. It also stops the
                // setters from recursing into each other, since each of them sets this property to
                // null.
                if (value != null)
                {
                    DatePlayerSortDirection = null;
                    EvNetWonSortDirection = null;

                    switch (value)
                    {
                        case ListSortDirection.Descending:
                            // Keys are the raw AmountWon for Descending and the negated value
                            // otherwise, so the same SortBy call gives opposite orders: amounts 5
                            // and -3 become keys -5 and 3 in the non-descending case.
                            SortListAndSetInCollection(x => x.AmountWon);
                            break;
                        default:
                            SortListAndSetInCollection(x => -x.AmountWon);
                            break;
                    }
                }
            }
        }

        public ListSortDirection? EvNetWonSortDirection
        {
            get => _evNetWonSortDirection;
            set
            {
                _evNetWonSortDirection = value;
                RaisePropertyChanged(nameof(EvNetWonSortDirection));

                if (value != null)
                {
                    DatePlayerSortDirection = null;
                    NetWonSortDirection = null;

                    switch (value)
                    {
                        case ListSortDirection.Descending:
                            // The key is the net result adjusted by the all-in EV difference; for
                            // example, AmountWon 10 with AllInEvDiff -4 gives 6, or -6 in the
                            // non-descending branch.
                            SortListAndSetInCollection(x => x.AmountWon + x.AllInEvDiff);
                            break;
                        default:
                            SortListAndSetInCollection(x => -x.AmountWon - x.AllInEvDiff);
                            break;
                    }
                }
            }
        }

        public ListSortDirection? DatePlayerSortDirection
        {
            get => _datePlayerSortDirection;
            set
            {
                _datePlayerSortDirection = value;
                RaisePropertyChanged(nameof(DatePlayerSortDirection));

                if (value != null)
                {
                    EvNetWonSortDirection = null;
                    NetWonSortDirection = null;

                    switch (value)
                    {
                        case ListSortDirection.Descending:
                            // The negation sits on the Descending side here, the reverse of the
                            // amount sorts: date ticks are negated for Descending and used raw
                            // otherwise.
                            SortListAndSetInCollection(x => -x.Date.Ticks);
                            break;
                        default:
                            SortListAndSetInCollection(x => x.Date.Ticks);
                            break;
                    }
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The early exit keeps repeated assignments from raising Selected again or
                // cancelling a load a second time.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;

                RaisePropertyChanged(nameof(IsSelected));

                if (value)
                {
                    OnSelected();
                }
                else
                {
                    // Deselection cancels a load that is still running; the token source is
                    // assigned from outside and may be null.
                    OnIsSelectedChanged();
                }
            }
        }

        public bool IsScrolledToUp
        {
            get => _isScrolledToUp;
            set
            {
                _isScrolledToUp = value;

                RaisePropertyChanged(nameof(IsScrolledToUp));
            }
        }

        public HandsTabViewModel(string header, List<ReportHandData> reportHandDatas, IHandsProvider iHandsProvider, IPlayersProvider players)
        {
            _sourceList = reportHandDatas;
            _iHandsProvider = iHandsProvider;
            _players = players;
            Header = header;

            // Sets the field directly, so no sort runs and Hands stays null until a sorting
            // direction setter is called, as HandsTabsViewModel does in its initializers.
            _datePlayerSortDirection = ListSortDirection.Descending;

            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigHandView>>().Subscribe(OnConfigHandViewChanged);
        }

        /// <summary>
        /// Сортируем данные и обновляем источник данных для таблицы
        /// </summary>
        private void SortListAndSetInCollection(Func<ReportHandData, IComparable> sortFunc)
        {
            // Reorders _sourceList itself, and the view model built on the next line reads the ids
            // in this new order.
            _sourceList.SortBy(sortFunc);

            // Each sort replaces the previous DelayedLoadingHandsViewModel with a fresh one
            // instead of reordering it; the Hands setter raises PropertyChanged so that bindings
            // pick up the new instance.
            Hands = new DelayedLoadingHandsViewModel(_sourceList.Select(x => x.HandId).ToList(), _players);

            // The check avoids a change notification when the view is already at the top.
            if (!IsScrolledToUp)
            {
                IsScrolledToUp = true;
            }
        }

        private void OnSelected()
        {
            Selected?.Invoke(this);
        }

        private void OnIsSelectedChanged()
        {
            if (IsLoading)
            {
                CancellationTokenSource?.Cancel();
            }
        }

        private void OnConfigHandViewChanged(ConfigHandView configHandViewModel)
        {
            DateTimeForeground = configHandViewModel.InfoColor;
        }
    }
}
