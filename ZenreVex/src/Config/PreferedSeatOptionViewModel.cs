/*
 * Edits one pair of table size and preferred seat. SetModel copies both values and builds the list
 * of selectable seats, and GetModel writes the two values back onto the given model.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
    {
        private List<int> _availableSeats;
        private int _tableSize;
        private int _preferedSeat;

        public PreferedSeatOptionViewModel(PreferedSeatOption model, bool setModel = true, object parent = null) 
            : base(model, setModel, parent)
        {

        }

        public override void SetModel(PreferedSeatOption model)
        {
            TableSize = model.TableSize;
            PreferedSeat = model.PreferedSeat;
            // Seats are numbered from 1 up to the table size, so a 6-seat table offers 1 through
            // 6. The list is built only here, so changing TableSize afterwards does not rebuild
            // it.
            AvailableSeats = new List<int>();
            for (int i = 1; i <= TableSize; i++ )
            {
                AvailableSeats.Add(i);
            }
        }

        public override PreferedSeatOption GetModel(PreferedSeatOption model)
        {
            model.TableSize = TableSize;
            model.PreferedSeat = PreferedSeat;
            return model;
        }

        public List<int> AvailableSeats
        {
            get { return _availableSeats; }
            // Unlike TableSize and PreferedSeat, this setter raises no change notification.
            set { _availableSeats = value; }
        }

        public int TableSize
        {
            get { return _tableSize; }
            set
            {
                _tableSize = value;
                RaisePropertyChanged("TableSize");
            }
        }
        public int PreferedSeat
        {
            get { return _preferedSeat; }
            set
            {
                _preferedSeat = value;
                RaisePropertyChanged("PreferedSeat");
            }
        }
        
    }
}
