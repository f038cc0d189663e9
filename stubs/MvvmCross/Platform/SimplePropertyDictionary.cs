// Stand-in for MvvmCross 3 Core's parameter text handling (Cirrious.MvvmCross.Platform): objects become a
// dictionary of their properties as invariant text, and text is read back into a simple type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Cirrious.MvvmCross.Platform
{
    public static class MvxSimplePropertyDictionaryExtensionMethods
    {
        public static IDictionary<string, string> ToSimplePropertyDictionary(this object input)
        {
            var result = new Dictionary<string, string>();
            if (input == null) return result;

            // Every readable public property goes in here, complex ones as their ToString text.
            // MvvmCross leaves out properties whose type its parser cannot read back.
            foreach (var property in input.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetGetMethod() == null || property.GetIndexParameters().Length > 0) continue;
                result[property.Name] = MvxStringToTypeParser.ToText(property.GetValue(input));
            }
            return result;
        }
    }

    public static class MvxStringToTypeParser
    {
        public static bool IsSimple(Type type)
        {
            return type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(DateTime);
        }

        public static string ToText(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            var formattable = value as IFormattable;
            if (formattable != null && !(value is Enum)) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value == null ? null : value.ToString();
        }

        public static object Parse(string text, Type type)
        {
            if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
