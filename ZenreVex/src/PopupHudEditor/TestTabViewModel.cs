/*
 * Represents one tab with a name and a flag that puts its header into edit mode; both raise
 * PropertyChanged when assigned.
 */
using System.Windows.Input;
using Common;
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class TestTabViewModel : ObservableObject
    {
        public string TabName
        {
            get { return tabName_; }
            set
            {
                tabName_ = value;
                RaisePropertyChanged("TabName");
            }
        }

        public bool IsHeaderInEditMode
        {
            get { return isHeaderInEditMode_; }
            set
            {
                isHeaderInEditMode_ = value;
                RaisePropertyChanged("IsHeaderInEditMode");
            }
        }

        #region Public Commands

        public ICommand RenameCommand { get; set; }
        #endregion

        #region Command Execution Methods

        /// <summary>
        /// Only switches the header into edit mode; it does not change TabName itself.
        /// </summary>
        private void RenameCommandExecute()
        {
            IsHeaderInEditMode = true;
        }
        #endregion

        #region Private Fields

        private string tabName_;
        private bool isHeaderInEditMode_;
        #endregion

        /// <summary>
        /// Returns the tab name so a control showing the object directly displays it; a null
        /// TabName yields null.
        /// </summary>
        public override string ToString()
        {
            return TabName;
        }
    }
}
