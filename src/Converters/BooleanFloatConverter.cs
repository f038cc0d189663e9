/*
 * Maps a bound boolean to one of two float values chosen once at construction, so one instance can
 * serve every binding that needs the same pair. Only the boolean-to-float direction is written
 * here.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Converters
{
    public sealed class BooleanFloatConverter : MvxValueConverter<Boolean, float>
    {
        private readonly float _trueValue;
        private readonly float _falseValue;

        public BooleanFloatConverter(float trueValue, float falseValue)
        {
            _trueValue = trueValue;
            _falseValue = falseValue;
        }

        protected override float Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? _trueValue : _falseValue;
        }
    }
}
