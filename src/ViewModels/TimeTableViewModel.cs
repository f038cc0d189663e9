/*
 * Presents the timetable as HTML for one day or the whole week, chosen by the hint given to Init.
 * Each read of TimeTableHtml queries the service, picks days and a starting hour, and hands them
 * to TimeTableHtmlRenderer. A TimeTableChangedMessage stores the changed entry's start and raises
 * a change for TimeTableHtml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

namespace Semesterplaner.Core.ViewModels {
    public sealed class TimeTableViewModel : ClosableViewModel {
        private const int MAX_ENTRIES = 70;
        private const uint DEFAULT_START_TIME = 8*60;

        /// <summary>
        /// Any other hint value is taken as a single day index 0 to 6.
        /// </summary>
        public const uint VIEW_HINT_SHOW_AUTO = uint.MaxValue;

        private readonly ITimeTableService _timeTableService;
        /// <summary>
        /// Stays 0 until Init runs, which reads as single-day view of day 0.
        /// </summary>
        private uint _viewDaysHint;
        private uint _viewOffsetHint;

        public bool ShowsSingleDay {
            get { return _viewDaysHint != VIEW_HINT_SHOW_AUTO; }
        }

        public string TimeTableHtml {
            get {
                var daysToRender = GetDaysToRender();
                return new TimeTableHtmlRenderer(daysToRender).Render(GetViewOffset(daysToRender));
            }
        }

        public ICommand NewEntryCommand {
            get { return new MvxCommand(NewEntry); }
        }

        public ICommand DeleteEntriesCommand {
            get { return new MvxCommand(ShowDeleteEntriesQuestion); }
        }

        public TimeTableViewModel(ITimeTableService timeTableService) {
            _timeTableService = timeTableService;
            RegisterMessages();
        }

        private bool HasVisibleEntries {
            get { return ShowsSingleDay ? DayHasEntries(_viewDaysHint) : HasEntries; }
        }

        private bool HasEntries {
            get { return _timeTableService.GetEntries().FirstOrDefault() != null; }
        }

        /// <summary>
        /// Called by MvvmCross after construction with the navigation parameter named viewHint.
        /// </summary>
        public void Init(uint viewHint) {
            _viewDaysHint = viewHint;
        }

        private void RegisterMessages() {
            RegisterMessage<TimeTableChangedMessage>(msg => Refresh(msg.Entry));
        }

        private void Refresh(TimeTableEntry entry) {
            // A null entry, sent after bulk deletes, resets the hint so the earliest entry decides
            // the offset again.
            _viewOffsetHint = entry != null ? entry.FromMinutesSinceMidnight : 0;
            RaisePropertyChanged(() => TimeTableHtml);
        }

        private void NewEntry() {
            // Count enumerates the cached list; at 70 or more entries only the limit alert is
            // shown.
            if (_timeTableService.GetEntries().Count() < MAX_ENTRIES) {
                ShowNewEntry();
            }
            else {
                UserInteractionUtils.LimitReachedAlert();
            }
        }

        private void ShowNewEntry() {
            var entry = Mvx.Resolve<ITimeTableService>().CreateEntry();
            if (ShowsSingleDay) {
                // In single-day view the new entry lands on the shown day instead of day 0.
                entry.DayOfWeekIndex = _viewDaysHint;
            }
            ShowEntry(entry);
        }

        private void ShowEntry(TimeTableEntry entry) {
            ShowViewModel<EditTimeTableEntryViewModel>(entry);
        }

        private void ShowDeleteEntriesQuestion() {
            if (HasVisibleEntries) {
                // DeleteEntries is handed to the dialog as a callback; the service then publishes
                // a change message, which refreshes the HTML.
                UserInteractionUtils.YesNoChoice("Alle Einträge löschen", "Wirklich alle Einträge löschen?", DeleteEntries, null);
            }
        }

        private void DeleteEntries() {
            if (ShowsSingleDay) {
                _timeTableService.DeleteAllEntriesWhere(entry => entry.DayOfWeekIndex == _viewDaysHint);
            }
            else {
                _timeTableService.DeleteAllEntries();
            }
        }

        private IList<uint> GetDaysToRender() {
            // Week view always shows days 0 to 4 and adds the weekend as needed: an entry on day 6
            // adds 5 and 6, otherwise an entry on day 5 adds only 5.
            IList<uint> daysToRender = ShowsSingleDay ? new List<uint> {_viewDaysHint} : new List<uint> {0, 1, 2, 3, 4};
            if (!ShowsSingleDay) {
                if (DayHasEntries(6)) {
                    daysToRender.Add(5);
                    daysToRender.Add(6);
                }
                else if (DayHasEntries(5)) {
                    daysToRender.Add(5);
                }
            }

            return daysToRender;
        }

        private bool DayHasEntries(uint dayOfWeekIndex) {
            return _timeTableService.GetEntries().FirstOrDefault(entry => entry.DayOfWeekIndex == dayOfWeekIndex) != null;
        }

        private uint GetViewOffset(IList<uint> daysToRender) {
            // Example: earliest start 555 with hint 0 gives 555, rounded down to 540, minus an
            // hour gives 480; a hint of 870 gives 840 and then 780.
            var viewOffset = Math.Max(GetFromMinutesSinceMidnightMinimumOrDefault(daysToRender), _viewOffsetHint);
            viewOffset = viewOffset - (viewOffset % 60);
            // Offsets of 0 and 60 are kept as they are, so the view never starts before midnight.
            if (viewOffset > 60) {
                viewOffset = viewOffset - 60;
            }

            return viewOffset;
        }

        private uint GetFromMinutesSinceMidnightMinimumOrDefault(IList<uint> daysToRender) {
            var relevantEntries = from entry in _timeTableService.GetEntries()
                where daysToRender.Contains(entry.DayOfWeekIndex)
                select entry;
            // The FirstOrDefault check keeps Min from throwing on an empty sequence; with no
            // entries on the rendered days the start defaults to 480.
            return relevantEntries.FirstOrDefault() == null ? DEFAULT_START_TIME : relevantEntries.Min(entry => entry.FromMinutesSinceMidnight);
        }
    }
}
