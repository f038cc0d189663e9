/*
 * Converts an int to text for bindings using the culture's number format, showing zero as an empty
 * string. ConvertBack parses the text back, and unparsable input becomes zero.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters
{
    public sealed class IntegerStringConverter : MvxValueConverter<int, String>
    {
        protected override String Convert(int value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value == 0 ? String.Empty : value.ToString(culture.NumberFormat);
        }

        protected override int ConvertBack(String value, Type targetType, Object parameter, CultureInfo culture)
        {
            var integer = 0;
            // A failed parse, such as "abc" or an empty box, yields 0, which Convert then shows as
            // empty again.
            if (!Int32.TryParse(value, NumberStyles.Integer, culture.NumberFormat, out integer)) integer = 0;
            return integer;
        }
    }
}
