/*
 * Timetable row stored in the "timetable" SQLite table; the day and time setters clamp their input
 * so stored values stay within one week.
 */
using System;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Models {
    [Table("timetable")]
    public sealed class TimeTableEntry {
        private string _id;

        private uint _dayOfWeekIndex;
        private uint _fromMinutesSinceMidnight;
        private uint _toMinutesSinceMidnight;

        public const uint LAST_MINUTE_OF_DAY = 23*60 + 59;
        public const uint LAST_DAY_OF_WEEK_INDEX = 6;
        public const uint MINUTES_PER_QUARTER = 15;

        /// <summary>
        /// Filled lazily with a hyphenated GUID string the first time it is read while empty; the
        /// private setter is the only other way to give it a value.
        /// </summary>
        [PrimaryKey]
        public string Id {
            get {
                if (string.IsNullOrEmpty(_id)) {
                    _id = Guid.NewGuid().ToString("D");
                }
                return _id;
            }
            private set { _id = value; }
        }

        public string Title { get; set; }

        public string Acronym { get; set; }

        public uint ColorId { get; set; }

        public string IntervalDescription { get; set; }

        public string Description { get; set; }

        public bool IsWeekly { get; set; }

        public string RelatedStudyGroupId { get; set; }

        /// <summary>
        /// Valid range is 0 to 6; larger values are stored as 6, e.g. 9 becomes 6.
        /// </summary>
        public uint DayOfWeekIndex {
            get { return _dayOfWeekIndex; }
            set { _dayOfWeekIndex = Math.Min(value, LAST_DAY_OF_WEEK_INDEX); }
        }

        /// <summary>
        /// Clamped to 1439 (23:59), e.g. 1500 is stored as 1439; nothing here checks it against
        /// ToMinutesSinceMidnight.
        /// </summary>
        public uint FromMinutesSinceMidnight {
            get { return _fromMinutesSinceMidnight; }
            set { _fromMinutesSinceMidnight = Math.Min(value, LAST_MINUTE_OF_DAY); }
        }

        public uint ToMinutesSinceMidnight {
            get { return _toMinutesSinceMidnight; }
            set { _toMinutesSinceMidnight = Math.Min(value, LAST_MINUTE_OF_DAY); }
        }
    }
}
