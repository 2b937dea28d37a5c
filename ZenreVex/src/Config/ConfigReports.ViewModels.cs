/*
 * Observable display item for a database: its name, an edit-mode flag and an optional size label,
 * with ToString joining the name and size for display.
 */
using ZenreVex.DataView;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class DatabaseViewModel : ObservableObject
    {
        public DatabaseViewModel(string name, string sizeString = null)
        {
            this.name = name;
            this.sizeString = sizeString;
        }

        string name;
        bool isInEditMode;
        string sizeString;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged("IsInEditMode");
            }
        }

        public string SizeString
        {
            get { return sizeString; }
            // Unlike Name and IsInEditMode, this setter raises no change notification, so a
            // binding sees a new value only when it is read again.
            set { sizeString = value; }
        }

        public override string ToString()
        {
            // Name "main" with SizeString "12 MB" gives "main (12 MB)"; a null SizeString gives
            // just "main".
            return SizeString == null ? Name : $"{Name} ({SizeString})";
        }
    }
}
