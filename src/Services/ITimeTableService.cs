using Semesterplaner.Core.Models;
using System;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services
{
    /// <summary>
    /// Interface of the TimeTableService
    /// </summary>
    public interface ITimeTableService
    {
        /// <summary>
        /// Gets all WeekTimeTableEntries
        /// </summary>
        IEnumerable<TimeTableEntry> GetEntries();

        /// <summary>
        /// Gets a specific WeekTimeTableEntries
        /// </summary>
        /// <param name="id">The id of the requested entry</param>
        TimeTableEntry GetEntry(string id);

        /// <summary>
        /// Create a new WeekTimeTableEntries
        /// </summary>
        TimeTableEntry CreateEntry();

        /// <summary>
        /// Create a new WeekTimeTableEntries with the given day of the week and time
        /// </summary>
        /// <param name="dayOfWeekIndex">The day of week of the new entry</param>
        /// <param name="fromMinutesSinceMidnight">The time of the new entry</param>
        TimeTableEntry CreateEntry(uint dayOfWeekIndex, uint fromMinutesSinceMidnight);

        /// <summary>
        /// Stores a given WeekTimeTableEntries
        /// </summary>
        /// <param name="entry">The entry which has to be stored</param>
        void StoreEntry(TimeTableEntry entry);

        /// <summary>
        /// Deleted a given WeekTimeTableEntries
        /// </summary>
        /// <param name="entry">The entry which has to be deleted</param>
        void DeleteEntry(TimeTableEntry entry);

        void DeleteAllEntries();
        /// <summary>
        /// Every entry for which the predicate returns true is deleted.
        /// </summary>
        void DeleteAllEntriesWhere(Func<TimeTableEntry, bool> predicate);

        /// <summary>
        /// Lets callers tell stored entries from entries that are created but not yet stored.
        /// </summary>
        bool IsPersistent(TimeTableEntry entry);
    }
}
