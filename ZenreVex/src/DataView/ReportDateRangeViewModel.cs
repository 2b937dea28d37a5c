/*
 * Backs a report date-range dialog. SetModel loads a ReportDateRange into bindable flags, counts
 * and dd.MM.yyyy strings, and GetModel builds one back from them. A PropertyChanged handler set up
 * in the constructor reacts to each edit: it marks the edited field's mode as selected and
 * recomputes SelectedDateStart/End through the model's GetDateRange. Applying compares the built
 * model with LastAppliedDateRange and raises DateRangeChanged only on a difference, while
 * cancelling reloads LastAppliedDateRange. The settingModel and endDateSelectLock flags mute these
 * reactions while a model loads or a command closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

using ZenreVex.Common;
using Common;

namespace ZenreVex.DataView
{
    public class ReportDateRangeViewModel : ObservableObject, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Must be set before ApplyRangeCommand or CancelCommand runs: applyDateRange calls Equals
        /// on it, and cancelDialog passes it to SetModel.
        /// </summary>
        public ReportDateRange LastAppliedDateRange;

        /// <summary>
        /// True only while SetModel runs, so the constructor's handler ignores the bulk assignments
        /// instead of switching modes and recomputing after each one.
        /// </summary>
        bool settingModel = false;
        
        /// <summary>
        /// Backing delegate for DateRangeChanged; applyDateRange invokes it only when the applied
        /// range differs from the previous one.
        /// </summary>
        Action<ReportDateRange> dateRangeChanged;
        public event Action<ReportDateRange> DateRangeChanged
        {
            add
            {
                dateRangeChanged += value;
            }
            remove
            {
                dateRangeChanged -= value;
            }
        }
        /// <summary>
        /// Used both to write DateStarts/DateEnds and to parse them back: two-digit day and month,
        /// four-digit year, separated by dots.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";

        /// <summary>
        /// Set while a command closes the dialog, so the IsDialogOpened setter does not execute
        /// ApplyRangeCommand on that close.
        /// </summary>
        bool endDateSelectLock = false;

        public void SetModel(ReportDateRange model)
        {
            settingModel = true;

            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;
            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;

            // Counts of zero or less fall back to 12 hours and 3 days, so the count inputs never
            // start at zero.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;

            DateEnds = model.DateEnds.ToString(DateFormat);
            // When the model has no start date (default DateTime), the shown start is one month
            // before the end.
            DateStarts = model.DateStarts != default(DateTime) ? model.DateStarts.ToString(DateFormat) : model.DateEnds.AddMonths(-1).ToString(DateFormat);

            // Refreshes SelectedDateStart/End directly, because the PropertyChanged handler skips
            // its recompute while settingModel is true.
            update(model);
            settingModel = false;
        }

        public ReportDateRange GetModel()
        {
            // Dates are parsed only in specific-dates mode, where ParseExact throws if the trimmed
            // text does not match DateFormat. In the other modes the start is default(DateTime)
            // and the end is the current time.
            var model = new ReportDateRange()
            {
                AllTime = AllTime,
                Today = Today,
                Yesterday = Yesterday,
                ThisWeek = ThisWeek,
                LastWeek = LastWeek,
                ThisMonth = ThisMonth,
                LastMonth = LastMonth,
                ThisYear = ThisYear,
                LastYear = LastYear,
                IsLastHoursSelected = IsLastHoursSelected,
                IsLastDaysSelected = IsLastDaysSelected,
                IsSpecificDatesSelected = IsSpecificDatesSelected,
                LastHoursCount = LastHoursCount,
                LastDaysCount = LastDaysCount,
                DateStarts = IsSpecificDatesSelected ? DateTime.ParseExact(DateStarts.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None) : default(DateTime),
                DateEnds = IsSpecificDatesSelected ? DateTime.ParseExact(DateEnds.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None) : DateTime.Now
            };

            return model;
        }

        #region Properties

        public List<int> AvailableHours { get; set; }
        public List<int> AvailableDays { get; set; }

        DateTime selectedDateStart;
        /// <summary>
        /// Computed range shown to the user; set by update, and its change notifications are
        /// excluded from the handler's recompute.
        /// </summary>
        public DateTime SelectedDateStart
        {
            get => selectedDateStart;
            set
            {
                selectedDateStart = value;
                RaisePropertyChanged("SelectedDateStart");
            }
        }

        DateTime selectedDateEnd;
        public DateTime SelectedDateEnd
        {
            get => selectedDateEnd;
            set
            {
                selectedDateEnd = value;
                RaisePropertyChanged("SelectedDateEnd");
            }
        }

        /// <summary>
        /// These period flags are copied to and from ReportDateRange as they are; nothing here
        /// keeps only one of them true.
        /// </summary>
        bool allTime;
        public bool AllTime
        {
            get => allTime;
            set
            {
                allTime = value;
                RaisePropertyChanged("AllTime");
            }
        }

        bool today;
        public bool Today
        {
            get => today;
            set
            {
                today = value;
                RaisePropertyChanged("Today");
            }
        }

        bool yesterday;
        public bool Yesterday
        {
            get => yesterday;
            set
            {
                yesterday = value;
                RaisePropertyChanged("Yesterday");
            }
        }

        bool thisWeek;
        public bool ThisWeek
        {
            get => thisWeek;
            set
            {
                thisWeek = value;
                RaisePropertyChanged("ThisWeek");
            }
        }

        bool lastWeek;
        public bool LastWeek
        {
            get => lastWeek;
            set
            {
                lastWeek = value;
                RaisePropertyChanged("LastWeek");
            }
        }

        bool thisMonth;
        public bool ThisMonth
        {
            get => thisMonth;
            set
            {
                thisMonth = value;
                RaisePropertyChanged("ThisMonth");
            }
        }

        bool lastMonth;
        public bool LastMonth
        {
            get => lastMonth;
            set
            {
                lastMonth = value;
                RaisePropertyChanged("LastMonth");
            }
        }

        bool thisYear;
        public bool ThisYear
        {
            get => thisYear;
            set
            {
                thisYear = value;
                RaisePropertyChanged("ThisYear");
            }
        }

        bool lastYear;
        public bool LastYear
        {
            get => lastYear;
            set
            {
                lastYear = value;
                RaisePropertyChanged("LastYear");
            }
        }

        bool isLastHoursSelected;
        public bool IsLastHoursSelected
        {
            get => isLastHoursSelected;
            set
            {
                isLastHoursSelected = value;
                RaisePropertyChanged("IsLastHoursSelected");
            }
        }

        bool isLastDaysSelected;
        public bool IsLastDaysSelected
        {
            get => isLastDaysSelected;
            set
            {
                isLastDaysSelected = value;
                RaisePropertyChanged("IsLastDaysSelected");
            }
        }

        bool isSpecificDatesSelected;
        public bool IsSpecificDatesSelected
        {
            get => isSpecificDatesSelected;
            set
            {
                isSpecificDatesSelected = value;
                RaisePropertyChanged("IsSpecificDatesSelected");
            }
        }

        int lastHoursCount;
        public int LastHoursCount
        {
            get => lastHoursCount;
            set
            {
                lastHoursCount = value;
                RaisePropertyChanged("LastHoursCount");
            }
        }

        int lastDaysCount;
        public int LastDaysCount
        {
            get => lastDaysCount;
            set
            {
                lastDaysCount = value;
                RaisePropertyChanged("LastDaysCount");
            }
        }

        string dateStarts;
        public string DateStarts
        {
            get => dateStarts;
            set
            {
                dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }

        string dateEnds;
        public string DateEnds
        {
            get => dateEnds;
            set
            {
                dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }

        bool isDialogOpened;
        public bool IsDialogOpened
        {
            get => isDialogOpened;
            set
            {
                // Auto-applies only on an open-to-closed change, only with valid input, and only
                // when no command is already closing the dialog; Cancel sets the lock first, so
                // its close applies nothing.
                var changed = isDialogOpened != value;

                isDialogOpened = value;
                RaisePropertyChanged("IsDialogOpened");

                if (changed && !value)
                    if (ApplyRangeCommand.CanExecute(null) && !endDateSelectLock)
                        ApplyRangeCommand.Execute(null);
            }
        }

        #endregion

        #region Commands
        public ICommand ApplyRangeCommand
        {
            get
            {
                // A new RelayCommand is built on every read, so its CanExecute checks the input as
                // it is at that moment.
                return new RelayCommand(this.applyDateRange, this.CanApplyDateRange);
            }
        }

        bool CanApplyDateRange()
        {
            // Only specific-dates mode needs validation: both strings must parse, and the start
            // must not be after the end.
            if (IsSpecificDatesSelected)
                return this.tryParseSpecificDates();

            return true;
        }

        bool tryParseSpecificDates()
        {
            // Unlike GetModel and the indexer, the text is not trimmed here, and
            // DateTimeStyles.None rejects surrounding spaces.
            if (!DateTime.TryParseExact(DateStarts, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime starts))
                return false;
            if (!DateTime.TryParseExact(DateEnds, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime ends))
                return false;

            return starts <= ends;
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(this.cancelDialog);
            }
        }

        /// <summary>
        /// Rebuilds the model from the current inputs and recomputes the selected range. GetModel
        /// throws on unparsable specific dates, so the constructor's handler calls
        /// tryParseSpecificDates before calling this.
        /// </summary>
        public void OnSelectedDateChanged()
        {
            update(GetModel());
        }

        void update(ReportDateRange model)
        {
            DateRange range = model.GetDateRange();

            // A null range leaves the previous SelectedDateStart/End in place.
            if (range == null)
                return;

            SelectedDateStart = range.StartDate;
            SelectedDateEnd = range.EndDate;
        }

        void cancelDialog()
        {
            // Locks before closing so the IsDialogOpened setter does not apply the edited range,
            // then restores the last applied range.
            endDateSelectLock = true;
            IsDialogOpened = false;

            SetModel(LastAppliedDateRange);

            //after cancel we should unlock endDateSelectLock;
            endDateSelectLock = false;
        }

        void applyDateRange()
        {
            // Stops the IsDialogOpened setter from executing this command again when the dialog is
            // closed below.
            endDateSelectLock = true;

            var model = GetModel();

            // Listeners hear only about ranges that Equals reports as different; reapplying the
            // same range just closes the dialog.
            if (!LastAppliedDateRange.Equals(model))
            {
                LastAppliedDateRange = model;

                dateRangeChanged?.Invoke(model);
            }

            IsDialogOpened = false;
            endDateSelectLock = false;
        }

        #endregion

        public override string ToString()
        {
            // A range under 24 hours also shows H:mm on both ends, so a 12-hour range shows its
            // times; longer ranges show dates only.
            return (SelectedDateEnd - SelectedDateStart).TotalHours < 24 ?
                     $"{SelectedDateStart.ToString("dd.MM.yyyy H:mm")} - {SelectedDateEnd.ToString("dd.MM.yyyy H:mm")}" :
                     $"{SelectedDateStart.ToString("dd.MM.yyyy")} - {SelectedDateEnd.ToString("dd.MM.yyyy")}";
        }

        #region Errors

        /// <summary>
        /// IDataErrorInfo validation for bindings. Only DateStarts and DateEnds are checked, after
        /// trimming; any other column, or a value that parses, yields null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "DateStarts" && !DateTime.TryParseExact(DateStarts.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dateStart)
                    || columnName == "DateEnds" && !DateTime.TryParseExact(DateEnds.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dateEnd))
                {
                    return "Incorrect format";
                }

                return null;
            }
        }

        public string Error { get; set; }

        #endregion

        public ReportDateRangeViewModel()
        {
            // Editing a count or a date string selects its mode. Any change other than the
            // computed dates or the dialog state then recomputes the shown range, which is skipped
            // while specific dates are invalid.
            PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                if (settingModel)
                    return;

                // Setting the mode flag raises PropertyChanged again, which re-enters this handler
                // before the current call continues.
                if (e.PropertyName == "LastDaysCount")
                    IsLastDaysSelected = true;

                if (e.PropertyName == "LastHoursCount")
                    IsLastHoursSelected = true;

                if (e.PropertyName == "DateStarts")
                    IsSpecificDatesSelected = true;

                if (e.PropertyName == "DateEnds")
                    IsSpecificDatesSelected = true;

                // Excluding SelectedDateStart/End avoids a loop, because update sets them from
                // inside this handler.
                if (e.PropertyName != "SelectedDateStart"
                    && e.PropertyName != "SelectedDateEnd"
                    && e.PropertyName != "IsDialogOpened")
                {
                    if (!IsSpecificDatesSelected || this.tryParseSpecificDates())
                        OnSelectedDateChanged();
                }
            };
        }
    }
}
