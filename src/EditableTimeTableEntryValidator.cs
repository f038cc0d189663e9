/*
 * Rejects an edited timetable entry when saving it would crowd its weekday. Validate builds that
 * weekday's entries with the candidate's current values in place of its stored version. It then
 * asks TimeTableDataUtils for each entry's already started simultaneous entries. It throws
 * EditableTimeTableEntryValidationException as soon as any entry has more than one.
 */
using System.Linq;
using Cirrious.CrossCore;
using Semesterplaner.Core.Exceptions;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.ViewModels;

namespace Semesterplaner.Core
{
    public static class EditableTimeTableEntryValidator
    {
        #region public static methods

        public static void Validate(EditableTimeTableEntryViewModel candidate)
        {
            var entries = GetEntriesOfSameDay(candidate);
            var timeTableDataUtils = new TimeTableDataUtils(entries);

            foreach (var entry in entries)
            {
                var alreadyStartedEntries = timeTableDataUtils.GetAlreadyStartedSimultaneousEntries(entry);
                if (alreadyStartedEntries.Count() > 1)
                {
                    throw new EditableTimeTableEntryValidationException();
                }
            }

        }
        #endregion

        #region private static methods

        /// <summary>
        /// The candidate's DayOfWeek is converted to the stored index form for matching.
        /// GetNewTimeTableEntry writes the candidate's values into a newly created entry rather
        /// than into the stored one.
        /// </summary>
        private static TimeTableEntry[] GetEntriesOfSameDay(EditableTimeTableEntryViewModel reference)
        {
            var entriesOfSameDay = Mvx.Resolve<ITimeTableService>().GetEntries()
                                       .Where(entry => entry.DayOfWeekIndex == reference.DayOfWeek.DayOfWeekToDayOfWeekIndex())
                                       .ToList();
            entriesOfSameDay.RemoveAll(entry => entry.Id == reference.Id); //exclude the entry with the same id from the list, to ensure no duplicate entries
            entriesOfSameDay.Add(reference.GetNewTimeTableEntry());

            return entriesOfSameDay.ToArray();
        }

        #endregion
    }
}
