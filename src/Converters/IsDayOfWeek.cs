/*
 * Binding converter that yields true when a day of week equals the day named by the converter
 * parameter.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters {
    public sealed class IsDayOfWeek : MvxValueConverter<DayOfWeek, bool> {
        protected override bool Convert(DayOfWeek currentDayOfWeek, Type targetType, object requiredDayOfWeekAsText, CultureInfo cultureInfo) {
            return currentDayOfWeek == RequiredDayOfWeek(requiredDayOfWeekAsText);
        }

        private static DayOfWeek RequiredDayOfWeek(object dayOfWeekAsText) {
            // Parsing ignores case, so "monday" and "Monday" both match; Enum.Parse also accepts a
            // numeric string, and a null parameter throws here.
            return (DayOfWeek) Enum.Parse(typeof (DayOfWeek), dayOfWeekAsText.ToString(), true);
        }
    }
}
