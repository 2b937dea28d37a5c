using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>Every room with a check box; the model is the list of checked rooms.</summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        public List<CheckableItem<Rooms>> Items { get; private set; }

        public bool WasSelectionChanged { get; private set; }

        public RoomsDialogViewModel(List<Rooms> model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(List<Rooms> model)
        {
            Model = model;
            Items = RoomsHelper.AllRooms.Select(x => new CheckableItem<Rooms> { Item = x, IsChecked = model.Contains(x) }).ToList();
            Items.ForEach(x => x.IsCheckedChanged += _ => WasSelectionChanged = true);
            RaisePropertyChanged(nameof(Items));
        }

        public override List<Rooms> GetModel(List<Rooms> model) => Items.Where(x => x.IsChecked).Select(x => x.Item).ToList();
    }
}
