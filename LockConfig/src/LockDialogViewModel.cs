/*
 * View model behind the lock dialog. It collects the pack identity, optional limits and hiding
 * flags, builds a LockConfigOptions from them, runs LockConfigHelper.LockConfig, and reports the
 * result or any exception in a message box. Validation messages for the text fields come from the
 * IDataErrorInfo indexer.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Common;

namespace LockConfig
{
    public class LockDialogViewModel : ObservableObject, IDataErrorInfo
    {
        private string _packId;
        private string _packTitle;
        private string _authorId;

        private double _maxBigBlind;
        private double _maxBuyIn;

        private bool _lockByBigBlind;
        private bool _lockByBuyIn;

        private bool _hideHudsPopupsInEditor;
        private bool _hideFiltersInEditor;
        private bool _hideDisplayInHuds;
        private bool _hideAutoDescriptions;

        private bool _removeIfNotPurchased;

        private bool _hideExpressionStatsInEditor;

        public string PackId
        {
            get => _packId;
            set
            {
                _packId = value;
                RaisePropertyChanged(nameof(PackId));
            }
        }

        public string PackTitle
        {
            get => _packTitle;
            set
            {
                _packTitle = value;
                RaisePropertyChanged(nameof(PackTitle));
            }
        }

        public string AuthorId
        {
            get => _authorId;
            set
            {
                _authorId = value;
                RaisePropertyChanged(nameof(AuthorId));
            }
        }

        public double MaxBigBlind
        {
            get => _maxBigBlind;
            set
            {
                _maxBigBlind = value;
                RaisePropertyChanged(nameof(MaxBigBlind));
            }
        }

        public double MaxBuyIn
        {
            get => _maxBuyIn;
            set
            {
                _maxBuyIn = value;
                RaisePropertyChanged(nameof(MaxBuyIn));
            }
        }

        public bool LockByBigBlind
        {
            get => _lockByBigBlind;
            set
            {
                _lockByBigBlind = value;
                RaisePropertyChanged(nameof(LockByBigBlind));
            }
        }

        public bool LockByBuyIn
        {
            get => _lockByBuyIn;
            set
            {
                _lockByBuyIn = value;
                RaisePropertyChanged(nameof(LockByBuyIn));
            }
        }

        /// <summary>
        /// These flags only store their value and raise no change notification, so a value set from
        /// code is not pushed to bound controls.
        /// </summary>
        public bool HideHudsPopupsInEditor { get => _hideHudsPopupsInEditor; set => _hideHudsPopupsInEditor = value; }

        public bool HideFiltersInEditor { get => _hideFiltersInEditor; set => _hideFiltersInEditor = value; }

        public bool HideDisplayOptionsInHudEditor { get => _hideDisplayInHuds; set => _hideDisplayInHuds = value; }

        public bool HideAutoDescriptions { get => _hideAutoDescriptions; set => _hideAutoDescriptions = value; }

        public bool RemoveIfNotPurchased { get => _removeIfNotPurchased; set => _removeIfNotPurchased = value; }

        public bool HideExpressionStatsInEditor { get => _hideExpressionStatsInEditor; set => _hideExpressionStatsInEditor = value; }

        /// <summary>
        /// Each read returns a new RelayCommand that pairs Rising, the action, with Passing, the
        /// bool check.
        /// </summary>
        public ICommand LockCommand => new RelayCommand(Rising, Passing);

        /// <summary>
        /// Checks only for null. Empty or whitespace values pass here even though the indexer
        /// reports them as errors.
        /// </summary>
        private bool Passing()
        {
            return PackId != null && PackTitle != null && AuthorId != null;
        }

        private void Rising()
        {
            // The stored pack id joins author and pack ids: AuthorId "a1" and PackId "p7" give
            // "a1_p7". A limit is passed only when its checkbox is on and its value is above zero.
            // With LockByBigBlind on but MaxBigBlind 0, MaxBb is null and filters keep their own
            // limit.
            var config = new LockConfigOptions
            {
                PackId = $"{AuthorId}_{PackId}",
                PackName = PackTitle,
                MaxBb = LockByBigBlind && MaxBigBlind > 0d ? MaxBigBlind : (double?)null,
                MaxBuyIn = LockByBuyIn && MaxBuyIn > 0d ? MaxBuyIn : (double?)null,
                HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditor,
                HideHudsPopupsInEditor = HideHudsPopupsInEditor,
                HideFiltersInEditor = HideFiltersInEditor,
                HideAutoDescriptions = HideAutoDescriptions,
                RemoveIfNotPurchased = RemoveIfNotPurchased,
                HideExpressionStatsInEditor = HideExpressionStatsInEditor
            };

            try
            {
                var result = LockConfigHelper.LockConfig(config);
                // The folder shown here is rebuilt from the same parts the helper uses,
                // "<PackTitle>[<AuthorId>_<PackId>]" under the current directory.
                MessageBox.Show($"Successfully locked {result.FiltersLocked} filters, {result.ExpressionStatsLocked} expression stats, {result.HudProfilesLocked} huds, {result.PopupProfilesLocked} popups into {Environment.CurrentDirectory}\\{PackTitle}[{AuthorId}_{PackId}]");
            }
            catch (Exception e)
            {
                // Any failure is shown as the full exception text, and files written before the
                // failure remain in the pack folder.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Returns the first error found for the given property, or null when it is valid. Only the
        /// space character counts as "Contains spaces", so tabs are not caught by that check.
        /// PackTitle is checked only for being empty, so spaces are allowed in the title.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(PackId))
                {
                    if (string.IsNullOrWhiteSpace(PackId))
                        return "Can not be empty";
                    if (PackId.Contains(" "))
                        return "Contains spaces";
                }
                if (columnName == nameof(AuthorId))
                {
                    if (string.IsNullOrWhiteSpace(AuthorId))
                        return "Can not be empty";
                    if (AuthorId.Contains(" "))
                        return "Contains spaces";
                }
                if (columnName == nameof(PackTitle) && string.IsNullOrWhiteSpace(PackTitle))
                    return "Can not be empty";

                return null;
            }
        }

        /// <summary>
        /// There is never an error at the object level; only the per-property messages are
        /// reported.
        /// </summary>
        public string Error => null;
    }
}
