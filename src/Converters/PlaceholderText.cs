/*
 * A binding converter that shows the converter parameter's text in place of a null, empty or
 * whitespace-only string, and passes any other string through unchanged.
 */
using System;
using System.Globalization;

using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters
{
    public sealed class PlaceholderText : MvxValueConverter<string, string>
    {
        public PlaceholderText()
        {
        }

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is only read when value is blank, so it must be non-null in that case,
            // or ToString throws.
            return string.IsNullOrWhiteSpace(value) ? parameter.ToString() : value;
        }
    }
}
