/*
 * Holds the filters maintenance view model as a single bindable property and sends a change notice
 * whenever it is replaced.
 */
using Common;
using ZenreVex.Common;


namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        #region private members

        private FiltersMaintainaceViewModel filtersMaintainance;

        #endregion

        #region public properties

        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get
            {
                return filtersMaintainance;
            }
            set
            {
                filtersMaintainance = value;
                // The name string has to match the property name exactly, because it is passed as
                // plain text.
                RaisePropertyChanged("FiltersMaintainance");
            }
        }

        #endregion
    }
}
