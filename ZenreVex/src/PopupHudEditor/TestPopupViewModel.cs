/*
 * Holds a list of tabs, the selected tab and an orientation flag, each raising PropertyChanged
 * when assigned. The add and remove handlers edit the Tabs collection and then move the selection
 * to the new tab or, after a removal, to the first remaining tab.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class TestPopupViewModel : ObservableObject
    {
        public ObservableCollection<TestTabViewModel> Tabs
        {
            get { return tabs_; }
            set
            {
                tabs_ = value;
                RaisePropertyChanged("Tabs");
            }
        }

        public TestTabViewModel SelectedTab
        {
            get { return selectedTab_; }
            set
            {
                selectedTab_ = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        public bool IsVerticalOrientation
        {
            get { return isVerticalOrientation_; }
            set
            {
                isVerticalOrientation_ = value;
                RaisePropertyChanged("IsVerticalOrientation");
            }
        }

        #region Public Commands

        public ICommand AddNewTabCommand { get; set; }
        public RelayCommand<TestTabViewModel> RemoveTabCommand { get; set; }
        #endregion

        #region Command Execution Methods

        /// <summary>
        /// Adding before selecting means the tab is already in the bound collection when
        /// SelectedTab changes to it.
        /// </summary>
        private void AddNewTabCommandExecute()
        {
            var newTabViewModel = new TestTabViewModel { TabName = "new tab" };
            Tabs.Add(newTabViewModel);
            SelectedTab = newTabViewModel;
        }

        /// <summary>
        /// If the removed tab was the only one, FirstOrDefault returns null and SelectedTab becomes
        /// null; otherwise the selection moves to the first tab even if a different tab was
        /// selected.
        /// </summary>
        private void RemoveTabCommandExecute(TestTabViewModel testTabViewModel)
        {
            Tabs.Remove(testTabViewModel);
            SelectedTab = Tabs.FirstOrDefault();
        }

        #endregion
        #region Private Fields

        private ObservableCollection<TestTabViewModel> tabs_;
        private TestTabViewModel selectedTab_;
        private bool isVerticalOrientation_;
        #endregion
    }
}
