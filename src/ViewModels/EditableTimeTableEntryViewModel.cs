/*
 * Holds an editable copy of a TimeTableEntry's values for data binding. The constructor copies the
 * entry's fields, turning the day index into a DayOfWeek, the color id into a Color from
 * IColorService and the minute values into "hh:mm" strings. All getters and setters then work only
 * on this copy. GetEditedTimeTableEntry and GetNewTimeTableEntry convert the values back and write
 * them into a service entry. Text setters keep the old value when the new one fails the
 * StringUtils.IsNullOrLimited check.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    /// <summary>
    /// Required to separate a persistent <see cref="TimeTableEntry"/> from the data being edited.
    /// </summary>
    public sealed class EditableTimeTableEntryViewModel : MvxViewModel
    {
        #region private fields

        /// <summary>
        /// Set only in ReadFrom; used to find the stored entry again and to exclude it during
        /// validation.
        /// </summary>
        private string _id;
        private string _title;
        private string _acronym;
        private DayOfWeek _dayOfWeek;
        private Color _selectedColor;
        private string _startTime;
        private string _endTime;
        private bool _isWeekly;
        private string _intervalDescription;
        private string _description;

        #endregion

        public EditableTimeTableEntryViewModel(TimeTableEntry entry)
        {
            ReadFrom(entry);
        }

        #region public properties

        //observable properties

        public string Id
        {
            get { return _id;  }
        }

        public string Title
        {
            get { return _title; } 
            set
            {
                // A value failing the check with limit 24 is dropped, but PropertyChanged is still
                // raised so bound views read back the kept title.
                if (StringUtils.IsNullOrLimited(value, 24u))
                {
                    _title = value;
                }
                RaisePropertyChanged(() => Title);
            }
        }

        public string Acronym
        {
            get { return _acronym;  }
            set
            {
                // Same rule with limit 5. EditTimeTableEntryAutoCompleter listens for this
                // property name to look up templates.
                if (StringUtils.IsNullOrLimited(value, 5u))
                {
                    _acronym = value;
                }
                RaisePropertyChanged(() => Acronym);
            }
        }

        public DayOfWeek DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                _dayOfWeek = value;
                RaisePropertyChanged(() => DayOfWeek);
            }
        }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                RaisePropertyChanged(() => SelectedColor);
            }
        }

        public bool IsWeekly
        {
            get { return _isWeekly; }
            set
            {
                _isWeekly = value;

                // Going through the IntervalDescription setter also raises its PropertyChanged, so
                // the view's interval field is cleared.
                if (_isWeekly) { IntervalDescription = null; }

                RaisePropertyChanged(() => IsWeekly);
            }
        }

        public string IntervalDescription
        {
            // While weekly, the getter hides any stored interval and an accepted value is stored
            // as null, so the interval only counts for non-weekly entries.
            get { return _isWeekly ? null : _intervalDescription; }
            set
            {
                if (StringUtils.IsNullOrLimited(value, 11u))
                {
                    _intervalDescription = _isWeekly ? null : value;
            }
                RaisePropertyChanged(() => IntervalDescription);
            }
        }

        /// <summary>
        /// Format "hh:mm"
        /// </summary>
        public string StartTime
        {
            get { return _startTime; } 
            set
        {
                _startTime = value;
                RaisePropertyChanged(() => StartTime);
            }
        }

        /// <summary>
        /// Format "hh:mm"
        /// </summary>
        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value;
            RaisePropertyChanged(() => EndTime);
        }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                // Same rule as Title, with limit 200.
                if (StringUtils.IsNullOrLimited(value, 200u))
                {
                    _description = value;
                }
                RaisePropertyChanged(() => Description);
            }
        }

        public TimeTableEntry GetEditedTimeTableEntry()
        {
            var timeTableService = Mvx.Resolve<ITimeTableService>();

            // Falls back to a newly created entry when GetEntry returns null for the source Id.
            var entry = timeTableService.GetEntry(_id) 
                     ?? timeTableService.CreateEntry();

            WriteTo(entry);

            return entry;
        }

        /// <summary>
        /// Always writes into a fresh entry from CreateEntry and leaves the stored entry untouched;
        /// the validator uses it to test the edits.
        /// </summary>
        public TimeTableEntry GetNewTimeTableEntry()
        {
            var entry = Mvx.Resolve<ITimeTableService>().CreateEntry();

            WriteTo(entry);

            return entry;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Fields are set directly, so construction raises no PropertyChanged events.
        /// </summary>
        private void ReadFrom(TimeTableEntry entry)
        {
            _id = entry.Id;
            _title = entry.Title;
            _acronym = entry.Acronym;
            _dayOfWeek = entry.DayOfWeekIndex.DayOfWeekIndexToDayOfWeek();
            _selectedColor = Mvx.Resolve<IColorService>().GetColor(entry.ColorId);
            _isWeekly = entry.IsWeekly;
            _intervalDescription = entry.IntervalDescription;
            _startTime = entry.FromMinutesSinceMidnight.MinutesSinceMidnightToHHMM();
            _endTime = entry.ToMinutesSinceMidnight.MinutesSinceMidnightToHHMM();
            _description = entry.Description;
        }

        /// <summary>
        /// The reverse of ReadFrom's conversions; the times go back from the "hh:mm" properties to
        /// minutes since midnight.
        /// </summary>
        private void WriteTo(TimeTableEntry entry)
        {
            entry.Title = _title;
            entry.Acronym = _acronym;
            entry.DayOfWeekIndex = _dayOfWeek.DayOfWeekToDayOfWeekIndex();
            entry.ColorId = _selectedColor.Id;
            entry.IsWeekly = _isWeekly;
            entry.IntervalDescription = _intervalDescription;
            entry.FromMinutesSinceMidnight = StartTime.HHMMToMinutesSinceMidnight();
            entry.ToMinutesSinceMidnight = EndTime.HHMMToMinutesSinceMidnight();
            entry.Description = _description;
        }

        #endregion
    }
}
