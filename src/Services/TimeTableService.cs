/*
 * Keeps timetable entries in a SQLite table and mirrors them in an in-memory list loaded on first
 * access through Entries. Each write updates the database and the list together, then publishes a
 * TimeTableChangedMessage with the affected entry, or null after bulk deletes, so subscribers can
 * re-render. GetEntry and IsPersistent consult only the cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Utils;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Services {
    public sealed class TimeTableService : ITimeTableService {
        private const uint DEFAULT_COLOR_ID = 1;
        private const uint DEFAULT_ENTRY_DURATION_MINUTES = 45;
        private const uint DEFAULT_START_TIME = 8*60;

        private readonly IMvxMessenger _messenger;
        private readonly IDatabaseService _databaseService;
        private IList<TimeTableEntry> _entries;

        public TimeTableService(IMvxMessenger messenger, IDatabaseService databaseService) {
            _messenger = messenger;
            _databaseService = databaseService;
            _entries = null;
        }

        private IList<TimeTableEntry> Entries {
            get {
                if (_entries == null) {
                    LoadTimeTableEntries();
                }
                return _entries;
            }
        }

        public TimeTableEntry CreateEntry() {
            // New entries start on day 0 (Monday) at 08:00.
            return CreateEntry(0, DEFAULT_START_TIME);
        }

        /// <summary>
        /// The end is start plus 45 minutes, clamped by the entry's setter, e.g. a start of 1420
        /// gives 1465, stored as 1439; nothing is saved until StoreEntry.
        /// </summary>
        public TimeTableEntry CreateEntry(uint dayOfWeekIndex, uint fromMinutesSinceMidnight) {
            return new TimeTableEntry {
                ColorId = DEFAULT_COLOR_ID,
                DayOfWeekIndex = dayOfWeekIndex,
                IsWeekly = true,
                FromMinutesSinceMidnight = fromMinutesSinceMidnight,
                ToMinutesSinceMidnight = fromMinutesSinceMidnight + DEFAULT_ENTRY_DURATION_MINUTES
            };
        }

        public IEnumerable<TimeTableEntry> GetEntries() {
            return Entries;
        }

        public TimeTableEntry GetEntry(string id) {
            // id must not be null because Equals is called on it; SingleOrDefault returns null
            // when nothing matches and throws on duplicates.
            return GetEntries().Where(entry => id.Equals(entry.Id)).SingleOrDefault();
        }

        public void StoreEntry(TimeTableEntry entry) {
            // Delete followed by Insert acts as an insert-or-replace keyed by Id.
            _databaseService.Connection.Delete<TimeTableEntry>(entry.Id);
            // The old instance is looked up before the new one is added, so only the previous copy
            // is removed; with nothing cached, Remove gets null and removes nothing.
            Entries.Remove(GetEntry(entry.Id));

            _databaseService.Connection.Insert(entry);
            Entries.Add(entry);

            _messenger.Publish(new TimeTableChangedMessage(this, entry));
        }

        public void DeleteEntry(TimeTableEntry entry) {
            // Only entries found in the cache are deleted and announced; an unknown entry causes
            // no database call and no message.
            if (Entries.Remove(GetEntry(entry.Id))) {
                _databaseService.Connection.Delete<TimeTableEntry>(entry.Id);
                _messenger.Publish(new TimeTableChangedMessage(this, entry));
            }
        }

        public void DeleteAllEntries() {
            _databaseService.Connection.DeleteAll<TimeTableEntry>();
            LoadTimeTableEntries();
            _messenger.Publish(new TimeTableChangedMessage(this, null));
        }

        public void DeleteAllEntriesWhere(Func<TimeTableEntry, bool> predicate) {
            // The predicate is a Func, so Enumerable.Where filters the rows in memory after they
            // are read, not in SQL.
            foreach (var entry in _databaseService.Connection.Table<TimeTableEntry>().Where(predicate)) {
                _databaseService.Connection.Delete<TimeTableEntry>(entry.Id);
            }
            LoadTimeTableEntries();
            _messenger.Publish(new TimeTableChangedMessage(this, null));
        }

        public bool IsPersistent(TimeTableEntry entry) {
            return entry != null && GetEntry(entry.Id) != null;
        }

        private void LoadTimeTableEntries() {
            // CreateTable makes sure the table exists before the first query.
            _databaseService.Connection.CreateTable<TimeTableEntry>();
            _entries = _databaseService.Connection.Table<TimeTableEntry>().ToList();
        }
    }
}
