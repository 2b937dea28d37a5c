/*
 * Holds the editable state of a tournament-info filter: buy-in, starting stack in big blinds,
 * table size and player count ranges, a bounty flag and a room. SetModel wraps the model's ranges
 * in RangeViewModels that call back into OnRangeChanged, and every property change also routes
 * there. Both paths build a model and send it to FilterChanged subscribers and to the observer
 * given at construction. The _silentSetModel flag suppresses those notifications while SetModel
 * replaces the state, so loading a filter does not come back as an edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentInfoFilterViewModel : ViewModelBase<TournamentInfoFilter>, IRangeChangedObserver
    {
        #region Member Variables

        private readonly ITournamentFilterChangedObserver _tournamentFilterChangedObserver;
        /// <summary>
        /// True only while SetModel runs; both notification paths check it.
        /// </summary>
        private bool _silentSetModel;
        private bool _isTournamentInfoTableSizeFitlerVisibile;
        private RangeViewModel _buyInRangeViewModel;
        private RangeViewModel _initialStacksizeInBbViewModel;
        private RangeViewModel _tableSizeRangeViewModel;
        private RangeViewModel _totalPlayersRangeViewModel;
        private bool _hasBounty;
        private Rooms? _room;
        private Action<TournamentInfoFilter> _filterChanged;
        private List<Rooms?> availableRooms;

        #endregion


        #region Events

        /// <summary>
        /// Backed by a private delegate so that OnRangeChanged can invoke the subscribers directly.
        /// </summary>
        public event Action<TournamentInfoFilter> FilterChanged
        {
            add
            {
                _filterChanged += value;
            }
            remove
            {
                _filterChanged -= value;
            }
        }

        #endregion

        public TournamentInfoFilterViewModel(TournamentInfoFilter model, ITournamentFilterChangedObserver tournamentFilterChangedObserver) : base(model)
        {
            _tournamentFilterChangedObserver = tournamentFilterChangedObserver;
            // The list starts with a null entry, followed by every Rooms value except AllRooms,
            // each converted to Rooms?.
            AvailableRooms = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms>().Where(x => x != Rooms.AllRooms).Select(x => (Rooms?)x)).ToList();
            PropertyChanged += ViewModelBase_PropertyChanged;
        }

        public List<Rooms?> AvailableRooms
        {
            get { return availableRooms; }
            set { availableRooms = value; }
        }

        #region ViewModelBase<TournamentInfoFilter>

        /// <summary>
        /// Each new range gets this view model as its observer, so later edits inside a range reach
        /// OnRangeChanged.
        /// </summary>
        public override void SetModel(TournamentInfoFilter model)
        {
            _silentSetModel = true;

            BuyIn = new RangeViewModel(model.BuyIn, this);

            InitialStacksizeInBb = new RangeViewModel(model.InitialStacksizeInBb, this);

            // Table size is the only range here that turns off IsRightInfinityPossible.
            TableSize = new RangeViewModel(model.TableSize, this) { IsRightInfinityPossible = false };

            TotalPlayers = new RangeViewModel(model.TotalPlayers, this);

            HasBounty = model.HasBounty;
            Room = model.Room;

            _silentSetModel = false;
        }

        /// <summary>
        /// Overwrites the six filter fields of the given model from the current state and returns
        /// that same instance.
        /// </summary>
        public override TournamentInfoFilter GetModel(TournamentInfoFilter model)
        {
            model.BuyIn = _buyInRangeViewModel.GetModel();
            model.InitialStacksizeInBb = _initialStacksizeInBbViewModel.GetModel();
            model.TableSize = _tableSizeRangeViewModel.GetModel();
            model.TotalPlayers = _totalPlayersRangeViewModel.GetModel();
            model.HasBounty = _hasBounty;
            model.Room = _room;

            return model;
        }

        #endregion

        public bool IsTournamentInfoTableSizeFitlerVisibile
        {
            get { return _isTournamentInfoTableSizeFitlerVisibile; }
            set
            {
                _isTournamentInfoTableSizeFitlerVisibile = value;
                RaisePropertyChanged("IsTournamentInfoTableSizeFitlerVisibile");
            }
        }

        #region Properties

        public RangeViewModel BuyIn
        {
            get { return _buyInRangeViewModel; }
            set
            {
                _buyInRangeViewModel = value; 
                RaisePropertyChanged("BuyIn");
            }
        }

        public RangeViewModel InitialStacksizeInBb
        {
            get { return _initialStacksizeInBbViewModel; }
            set
            {
                _initialStacksizeInBbViewModel = value; 
                RaisePropertyChanged("InitialStacksizeInBb");
            }
        }

        public bool HasBounty
        {
            get { return _hasBounty; }
            set
            {
                _hasBounty = value; 
                RaisePropertyChanged("HasBounty");
            }
        }

        public Rooms? Room
        {
            get { return _room; }
            set
            {
                _room = value;
                RaisePropertyChanged("Room");
            }
        }

        public RangeViewModel TableSize
        {
            get { return _tableSizeRangeViewModel; }
            set
            {
                _tableSizeRangeViewModel = value;
                RaisePropertyChanged("TableSize");
            }
        }

        public RangeViewModel TotalPlayers
        {
            get { return _totalPlayersRangeViewModel; }
            set { 
                _totalPlayersRangeViewModel = value; 
                RaisePropertyChanged("TotalPlayers");
            }
        }

        #endregion

        #region IRangeChangedObserver

        public void OnRangeChanged(Range range)
        {
            // Ranges built while SetModel loads a model are not announced either.
            if (_silentSetModel)
                return;

            // One model is built, and the same instance goes to the event subscribers and to the
            // observer; either may be absent.
            var model = GetModel();

            _filterChanged?.Invoke(model);
            _tournamentFilterChangedObserver?.OnTournamentFilterChanged(model);
        }

        #endregion

        /// <summary>
        /// Any raised property, including the table-size visibility flag, counts as a filter change
        /// and is forwarded with a null range.
        /// </summary>
        private void ViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_silentSetModel)
            {
                OnRangeChanged(null);
            }
        }
    }
}
