/*
 * Maps a whole-number percentage to a 0 to 1 float and back, e.g. 45 becomes 0.45f. ConvertBack
 * truncates toward zero, so 0.456f gives 45.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters
{
    public sealed class PercentageFloatConverter : MvxValueConverter<int, float>
    {
        protected override Single Convert(Int32 value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value / 100f;
        }

        protected override Int32 ConvertBack(Single value, Type targetType, Object parameter, CultureInfo culture)
        {
            return (Int32)(value * 100f);
        }
    }
}
