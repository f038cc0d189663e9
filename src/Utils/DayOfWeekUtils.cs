using System;
using System.Runtime.CompilerServices;

namespace Semesterplaner.Core.Utils
{
	/// <summary>
	/// Maps between the app's Monday-first index and .NET's Sunday-first DayOfWeek.
	/// </summary>
	public static class DayOfWeekUtils
	{
		/// <summary>
		/// Convert internal DayOfWeekIndex (0 = Mon, ..., 6 = Sun) 
		///   to <see cref="System.DayOfWeek"/> (0 = Sun, 1 = Mon, ... 6 = Sat).
		/// </summary>
		/// <param name="dayOfWeekIndex">day of week index</param>
		/// <returns>day of week as <see cref="System.DayOfWeek"/></returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static DayOfWeek DayOfWeekIndexToDayOfWeek(this uint dayOfWeekIndex)
		{
			// Example: index 0 (Mon) gives DayOfWeek 1, index 6 gives Sunday (0).
			return dayOfWeekIndex == 6? 0: (DayOfWeek)(dayOfWeekIndex + 1);
		}
		
		/// <summary>
		/// Convert <see cref="System.DayOfWeek"/> (0 = Sun, 1 = Mon, ... 6 = Sat) 
		///   to internal DayOfWeekIndex (0 = Mon, ..., 6 = Sun).
		/// </summary>
		/// <param name="dayOfWeek">day of week as <see cref="System.DayOfWeek"/></param>
		/// <returns>day of week index</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static uint DayOfWeekToDayOfWeekIndex(this DayOfWeek dayOfWeek)
		{
			return dayOfWeek == DayOfWeek.Sunday? 6: ((uint)dayOfWeek) - 1;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static DayOfWeek StringToDayOfWeek(string dayOfWeek)
		{
			// Case-insensitive; throws for unknown names and also accepts numeric strings.
			return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), dayOfWeek, true);
		}
	}
}
