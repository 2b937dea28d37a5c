/*
 * Adapts ConfigRooms for editing. SetModel wraps each RoomOptions in a RoomOptionsViewModel inside
 * a list, and GetModel writes the edited list back onto the model it is given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigRoomsViewModel : ConfigViewModelBase<ConfigRooms>
    {
        private ListViewModel<RoomOptions, RoomOptionsViewModel> _roomsOptions;

        public ConfigRoomsViewModel(ConfigRooms model, bool setModel = true, object parent = null) :
            base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigRooms model)
        {
            // Rooms are sorted in descending order by RoomsPriorityComparer. Copying and creating
            // items are switched off, so the user edits only the rooms the config already holds.
            RoomsOptions = new ListViewModel<RoomOptions, RoomOptionsViewModel>(model.RoomsOptions.SortByDesc(x => x.Room, new RoomsPriorityComparer()), null, x => new RoomOptionsViewModel(x))
            {
                AllowCopy = false,
                CanUserCreateItems = false
            };
        }

        public override ConfigRooms GetModel(ConfigRooms model)
        {
            model.RoomsOptions = RoomsOptions.GetModel();
            return model;
        }

        public ListViewModel<RoomOptions, RoomOptionsViewModel> RoomsOptions
        {
            get { return _roomsOptions; }
            set
            {
                _roomsOptions = value;
                RaisePropertyChanged("RoomsOptions");
            }
        }
    }
}
