/*
 * Binding converter that negates a bool in both directions, so a two-way binding writes back the
 * inverse of what the view shows.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters {
    public sealed class Not : MvxValueConverter<bool, bool> {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo cultureInfo) {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture) {
            return !value;
        }
    }
}
