using System;
using System.Runtime.CompilerServices;
using Cirrious.CrossCore.Converters;

namespace Semesterplaner.Core.Utils
{
	/// <summary>
	/// 	Utility functions related to <see cref="string"/>s.
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// Concatenate two strings using undistinguishable separator space.
		/// </summary>
		/// <param name='a'>
		/// string to concatenate.
		/// </param>
		/// <param name='b'>
		/// string to concatenate.
		/// </param>
		/// <returns>
		/// String <code>a + b </code> or <code>a</code> if b is <code>null</code>or
		///   or <code>b</code> if a is <code>null</code> or 
		///   or <code>NULL</code> if a and b are <code>null</code>
		/// </returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string ConcatSeparated(this String a, String b)
		{
			// An empty string counts like null: "a" and "" give "a"; two empty inputs return b
			// itself.
			return String.IsNullOrEmpty(a) ? b : 
				String.IsNullOrEmpty(b) ? a : a + " " + b;
		}
	
		/// <summary>
		/// Concatenate three or more string using undistinguishable separator space.
		/// </summary>
		/// <param name='a'>
		/// string to concatenate.
		/// </param>
		/// <param name='b'>
		/// string to concatenate.
		/// </param>
		/// <param name='more'>
		/// more strings to concatenate.
		/// </param>
		/// <returns>
		/// String <code>a + b </code> or <code>a</code> if b is <code>null</code>or
		///   or <code>b</code> if a is <code>null</code> or 
		///   or <code>NULL</code> if a and b are <code>null</code>
		/// </returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string ConcatSeparated(this string a, string b, params string[] more)
		{
			string result = ConcatSeparated(a,b);
			foreach (var aString in more)
			{
				// Empty or null items are skipped without adding separators.
				result = ConcatSeparated(result, aString);	
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static decimal ParseTechnicalRepresentation(this string toParse, decimal defaultValue)
		{
			decimal result;
			// Only digits and a decimal point are allowed: no sign, no thousands separator, so
			// "-1" falls back to defaultValue.
			if (!decimal.TryParse(toParse,
					System.Globalization.NumberStyles.AllowDecimalPoint,
					System.Globalization.CultureInfo.InvariantCulture, 
					out result))
			{
			    result = defaultValue;
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string GetTechnicalRepresentation(this double value)
		{
		    // Always two decimals with "." regardless of culture, e.g. 3.5 gives "3.50".
		    return value.ToString("0.00",
					System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
		}		

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool IsEmptyOrLess(string valueAsText, uint bound)
		{
			uint value;
			// Empty text counts as valid; signs or spaces in the text make TryParse fail or pass
			// per uint rules.
			return valueAsText.Length == 0 || 
				(uint.TryParse(valueAsText, out value) && value < bound);
		}
		
		// http://msdn.microsoft.com/en-us/library/system.data.datacolumn.maxlength.aspx
		/// <summary>
		/// Checks Text not <code>null</code> or longer than lengthLimit.
		/// </summary>
		/// <param name="text">text</param>
		/// <param name="lengthLimit">length corresponding to an SQL VARCHAR</param>
		/// <returns>true if <code>text</code> is within lengthLimit, false otherwise</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool IsNullOrLimited(this string text, uint lengthLimit)
		{
			return text == null || text.Length <= lengthLimit;
		}
	}
}
