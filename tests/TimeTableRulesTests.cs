/*
 * Checks the timetable's grid arithmetic, the time string helpers and the editor's time
 * auto-correction. The Entry helper converts "H:MM" strings into minutes since midnight.
 * TimeTableDataUtils is built over the whole set of entries, because an entry's column and width
 * depend on which other entries overlap it. Only the auto-correction theory needs an AppRun, to
 * obtain a fresh entry from ITimeTableService.
 */
using System;
using System.Linq;
using Semesterplaner.Core;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class TimeTableRulesTests
    {
        private static TimeTableEntry Entry(uint day, string from, string to)
        {
            return new TimeTableEntry { DayOfWeekIndex = day, FromMinutesSinceMidnight = from.HHMMToMinutesSinceMidnight(), ToMinutesSinceMidnight = to.HHMMToMinutesSinceMidnight() };
        }

        [Fact]
        public void OverlappingEntriesShareTheirDayAndOthersSpanIt()
        {
            var first = Entry(0, "8:00", "9:30");
            var second = Entry(0, "8:30", "10:00");
            var touching = Entry(0, "10:00", "11:00");
            var tuesday = Entry(1, "8:00", "8:45");
            var utils = new TimeTableDataUtils(new[] { first, second, touching, tuesday });

            // Rows count quarter hours from midnight: 480 / 15 = 32, 510 / 15 = 34 and 600 / 15 =
            // 40.
            Assert.Equal(new uint[] { 32, 34, 40, 32 }, new[] { first, second, touching, tuesday }.Select(utils.GetRowIndex));
            // Height is the duration in quarters: 90 minutes gives 6, 60 gives 4 and 45 gives 3.
            Assert.Equal(new uint[] { 6, 6, 4, 3 }, new[] { first, second, touching, tuesday }.Select(utils.GetHeightInRows));
            // The first two entries overlap and split Monday's two columns. The 10:00 entry only
            // touches the second one and spans both columns. Tuesday starts at column 2, so each
            // day takes two columns.
            Assert.Equal(new uint[] { 0, 1, 0, 2 }, new[] { first, second, touching, tuesday }.Select(utils.GetColumnIndex));
            Assert.Equal(new uint[] { 1, 1, 2, 2 }, new[] { first, second, touching, tuesday }.Select(utils.GetWidthInColumns));
        }

        [Fact]
        public void OnEqualStartTheLargerIdGoesRight()
        {
            var a = Entry(2, "10:00", "11:00");
            var b = Entry(2, "10:00", "10:30");
            var utils = new TimeTableDataUtils(new[] { a, b });
            // Ids are generated, so the order is decided at run time. The entry with the ordinally
            // larger id must take column 5, the right half of day 2 (2 × 2 + 1).
            var right = string.CompareOrdinal(a.Id, b.Id) > 0 ? a : b;
            var left = right == a ? b : a;

            Assert.Equal(4u, utils.GetColumnIndex(left));
            Assert.Equal(5u, utils.GetColumnIndex(right));
        }

        [Fact]
        public void TimeConversions()
        {
            Assert.Equal(10u, 605u.Hour24H());
            // Minutes 0–14 of an hour are quarter 1 and minutes 45–59 are quarter 4; 644 is 10:44,
            // which falls in quarter 3.
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, new uint[] { 600, 615, 644, 659 }.Select(m => m.QuarterOfHour()));
            Assert.Equal(6u, 480u.DurationInQuarters(570));
            // An end of 0 counts as midnight at the end of the day: 1380 to 1440 is 60 minutes, or
            // 4 quarters.
            Assert.Equal(4u, 1380u.DurationInQuarters(0));
            Assert.Equal("01:05", 65u.MinutesSinceMidnightToHHMM());
            Assert.Equal(480u, "8".HHMMToMinutesSinceMidnight());
            Assert.Equal("08:05", TimeUtils.CorrectHHMM("8:5"));
            Assert.Equal(new TimeSpan(8, 30, 0), TimeUtils.HHMMToTimeSpan("8:30"));
            Assert.True(TimeUtils.IsValidTimeHHMM("23:59"));
            Assert.False(TimeUtils.IsValidTimeHHMM("24:00"));
            Assert.False(TimeUtils.IsValidTimeHHMM("1:2:3"));
            Assert.Throws<FormatException>(() => "ab:cd".HHMMToMinutesSinceMidnight());
        }

        [Fact]
        public void DayOfWeekIndexStartsOnMonday()
        {
            Assert.Equal(DayOfWeek.Monday, 0u.DayOfWeekIndexToDayOfWeek());
            Assert.Equal(DayOfWeek.Sunday, 6u.DayOfWeekIndexToDayOfWeek());
            Assert.Equal(6u, DayOfWeek.Sunday.DayOfWeekToDayOfWeekIndex());
        }

        /// <summary>
        /// A start after the end is swapped, with both times padded. Equal times at 23:59 move the
        /// end one minute on, wrapping to 00:00. An end of 0:00 is kept. Equal times at 9:00 gain
        /// one minute.
        /// </summary>
        [Theory]
        [InlineData("10:0", "9", "09:00", "10:00")]
        [InlineData("23:59", "23:59", "23:59", "00:00")]
        [InlineData("10:00", "0:00", "10:00", "00:00")]
        [InlineData("9:00", "9:00", "09:00", "09:01")]
        public void AutoCorrectionNormalizesSwapsAndExtends(string start, string end, string correctedStart, string correctedEnd)
        {
            using (var run = new AppRun())
            {
                var entry = new EditableTimeTableEntryViewModel(run.Resolve<ITimeTableService>().CreateEntry());
                entry.StartTime = start;
                entry.EndTime = end;

                EditableTimeTableEntryAutoCorrection.AutoCorrect(entry);

                Assert.Equal(correctedStart, entry.StartTime);
                Assert.Equal(correctedEnd, entry.EndTime);
            }
        }
    }
}
