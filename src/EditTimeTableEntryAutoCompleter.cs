/*
 * Copies values from a stored timetable entry into a new entry while the user types its acronym.
 * Connect subscribes an instance to the entry's PropertyChanged event. Each Acronym change looks
 * up a stored entry with that acronym and copies its fields, or clears them again when a match
 * applied earlier no longer fits. A change to any other property detaches the handler for good.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.ViewModels;

namespace Semesterplaner.Core
{
    public sealed class EditTimeTableEntryAutoCompleter
    {
        #region private fields

        private readonly ITimeTableService _timeTableService;
        private readonly IColorService _colorService;

        /// <summary>
        /// Id of the last template copied in, or the entry's own Id when no template is applied.
        /// </summary>
        private string _entryIdUsedForCompletion;
        #endregion

        private EditTimeTableEntryAutoCompleter(EditableTimeTableEntryViewModel entry)
        {
            _timeTableService = Mvx.Resolve<ITimeTableService>();
            _colorService = Mvx.Resolve<IColorService>();
            _entryIdUsedForCompletion = entry.Id;

            StartAutoComplete(entry);
        }

        #region public static methods

        public static void Connect(EditableTimeTableEntryViewModel entry)
        {
            new EditTimeTableEntryAutoCompleter(entry);
        }

        #endregion

        #region private methods

        //method monitors property change events
        private void AutoComplete(object sender, PropertyChangedEventArgs e)
        {
            // Once any other field changes, later acronym edits no longer overwrite the user's
            // input.
            if ("Acronym".Equals(e.PropertyName))
            {
                PerformAutoComplete(sender as EditableTimeTableEntryViewModel);
            }
            else
            {
                StopAutoComplete(sender as INotifyPropertyChanged);
            }
        }

        //method to connect event handlers
        private void StartAutoComplete(INotifyPropertyChanged target)
        {
            if (target != null)
            {
                target.PropertyChanged += AutoComplete;
            }
        }

        //method to disconnect event handlers
        private void StopAutoComplete(INotifyPropertyChanged target)
        {
            if (target != null)
            {
                target.PropertyChanged -= AutoComplete;
            }
        }

        private void PerformAutoComplete(EditableTimeTableEntryViewModel entry)
        {
            PerformAutoComplete(entry, GetFirstTimeTableEntryByAcronym(entry.Acronym));
        }

        /// <summary>
        /// Example: "MA" matches stored entry T1, so T1's values are copied and T1's Id is kept.
        /// Setting "MA" again is skipped. Changing to "MAX" with no match clears the copied fields
        /// and keeps the entry's own Id, and a further unmatched change then does nothing.
        /// </summary>
        private void PerformAutoComplete(EditableTimeTableEntryViewModel entry, TimeTableEntry matchingTemplate)
        {
            if (matchingTemplate != null)
            {
                if (!matchingTemplate.Id.Equals(_entryIdUsedForCompletion))
                {
                    // The handler is detached while copying because each setter raises
                    // PropertyChanged for a name other than Acronym, which would otherwise end
                    // auto-completion.
                    StopAutoComplete(entry);
                    SelectiveCopyTemplate(entry, matchingTemplate);
                    StartAutoComplete(entry);
                    _entryIdUsedForCompletion = matchingTemplate.Id;
                }
            }
            else if (!_entryIdUsedForCompletion.Equals(entry.Id))
            {
                StopAutoComplete(entry);
                SelectiveClear(entry);
                StartAutoComplete(entry);
                _entryIdUsedForCompletion = entry.Id;
            }
        }

        /// <summary>
        /// IsWeekly is set first because the interval setter stores null while the entry is weekly.
        /// </summary>
        private void SelectiveCopyTemplate(EditableTimeTableEntryViewModel entry, TimeTableEntry template)
        {
            entry.Title = template.Title;
            entry.SelectedColor = _colorService.GetColor(template.ColorId);
            entry.IsWeekly = template.IsWeekly;
            entry.IntervalDescription = template.IntervalDescription;
            entry.Description = template.Description;
        }

        /// <summary>
        /// Acronym, day, times and color stay as they are.
        /// </summary>
        private static void SelectiveClear(EditableTimeTableEntryViewModel entry)
        {
            entry.Title = null;
            entry.IsWeekly = true;
            entry.IntervalDescription = null;
            entry.Description = null;
        }

        /// <summary>
        /// The comparison ignores case in the current culture. Among several matches the one with
        /// the lowest DayOfWeekIndex wins, and no match gives null.
        /// </summary>
        private TimeTableEntry GetFirstTimeTableEntryByAcronym(string acronym)
        {
            var entries =
                _timeTableService.GetEntries().Where(
                                                     entry =>
                                                     acronym.Equals(entry.Acronym, StringComparison.CurrentCultureIgnoreCase))
                                 .OrderBy(entry => entry.DayOfWeekIndex);
            return entries.FirstOrDefault();
        }

        #endregion
    }
}
