using System;
using System.Runtime.CompilerServices;

namespace Semesterplaner.Core.Utils
{
	/// <summary>
	/// 	Utility functions related to <see cref="DateTime"/>, <see cref="TimeSpan"/> and timestamps.
	/// </summary>
	public static class TimeUtils
	{
		/// <summary>
		/// Calculates from given time in minutes since midnight the hours elapsed since midnight.
		/// </summary>
        /// <param name='minutesSinceMidnight'>
		/// 	The time in minutes since midnight.
		/// </param>
		/// <returns>
		/// 	Round down absolute hours
		/// </returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static uint Hour24H(this uint minutesSinceMidnight)
	 	{
			// Integer division rounds down, e.g. 605 minutes give hour 10.
			return minutesSinceMidnight / 60;
		}
		
		/// <summary>
		/// Calculates quarter of the hour from given time in minutes since midnight.
		/// </summary>
        /// <param name='minutesSinceMidnight'>
		/// The time in minutes since midnight.
		/// </param>
		/// <returns>
		/// The quarter of hour from 1 to 4 inclusive.
		/// </returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static uint QuarterOfHour(this uint minutesSinceMidnight)
		{
			// Minutes 0-14 give 1, 15-29 give 2, 30-44 give 3, 45-59 give 4; e.g. 605 gives 1.
			return (minutesSinceMidnight % 60)/15 + 1;
		}
		
		/// <summary>
		/// Calculates duration in quarters (15 min steps) from given times.
		/// </summary>
		/// <param name="fromMinutesSinceMidnight">time in minutes since midnight</param>
		/// <param name="toMinutesSinceMidnight">time in minutes since midnight</param>
		/// <returns>duration in quarters</returns>
		public static uint DurationInQuarters(this uint fromMinutesSinceMidnight, 
		                                      uint toMinutesSinceMidnight)
		{
			// The end is exclusive, so one minute is taken off and the result is capped at 23:59;
			// a to of 0 wraps the uint and is capped too.
			uint toTime = Math.Min(toMinutesSinceMidnight - 1, 1439);  // cut to 0,0-23,59
			uint hours = Hour24H(toTime) - Hour24H(fromMinutesSinceMidnight);
			// Example: 8:00 to 9:30 (480, 570) gives toTime 569, hours 1, so 4 + 2 - 1 + 1 = 6
			// quarters.
			return hours*4 + QuarterOfHour(toTime) - QuarterOfHour(fromMinutesSinceMidnight) + 1;
		}

		/// <summary>
		/// Converts minutes since midnight to "HH:MM" as string.
		/// </summary>
        /// <param name='minutesSinceMidnight'>
		/// 	time in minutes since midnight (between 0,0-23,59)
		/// </param>
		/// <returns>
		/// time in 24h format as string "HH:MM" 
		/// </returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string MinutesSinceMidnightToHHMM(this uint minutesSinceMidnight)
		{
			// Values of 1440 or more give hours of 24 and above, e.g. 1500 gives "25:00".
			return string.Format("{0:D2}:{1:D2}", (minutesSinceMidnight/60), (minutesSinceMidnight%60));
		}

		/// <summary>
		/// Converts time as string "HH:MM" to minutes since midnight.
		/// </summary>
        /// <param name='timeHHMM'>
		/// time in 24h format as string "HH:MM" 
		/// </param>
		/// <returns>
		/// 	time in minutes since midnight (between 0,0-23,59)
		/// </returns>
		public static uint HHMMToMinutesSinceMidnight(this string timeHHMM)
		{
			// A missing ":" leaves one token, read as hours only; "8" gives 480, and parts after a
			// second ":" are ignored.
			string[] tokens = timeHHMM.Split(TIME_SEPERATOR);
			uint time = 0;
			if (!String.IsNullOrEmpty(tokens[0]))
			{
				// Throws on non-numeric or negative text and on a null input; call IsValidTimeHHMM
				// first for user input.
				time = uint.Parse(tokens[0])*60;
			}
			if (tokens.Length == 2 && !String.IsNullOrEmpty(tokens[1]))
			{
				time += uint.Parse(tokens[1]);
			}
			
			return time;
		}
		
		public static string CorrectHHMM(string hhmm)
		{
			// Normalizes e.g. "8:5" to "08:05".
			return MinutesSinceMidnightToHHMM( HHMMToMinutesSinceMidnight(hhmm) ); 
		}
		
		/// <summary>
		/// Converts a time in HH:mm format to a TimeSpan.
		/// </summary>
		/// <param name="hhmm">time in 24h format as string "HH:MM" </param>
		/// <returns>converted time</returns>
		public static TimeSpan HHMMToTimeSpan(string hhmm)
		{
			// Normalizing first gives TryParse a two-digit "HH:MM" form.
			hhmm = CorrectHHMM(hhmm);
			TimeSpan time;
			if (TimeSpan.TryParse(hhmm, out time))
			{
			    if (time.TotalHours > 24) 
			    {
					// surely it is a bug of the underlying system ... 
					//	  https://bugzilla.xamarin.com/show_bug.cgi?id=3124
					return new TimeSpan(time.Hours, time.Minutes, 0); 
				}
				return time;
			}
			// Unparsable text after normalizing yields zero.
			return new TimeSpan(0, 0, 0);
		}

		/// <summary>
		/// Converts a DateTime object to a String in HH:mm format.
		/// </summary>
		/// <param name="dateTime">time of day to convert.</param>
		/// <returns>converted time</returns>
		public static string DateTimeToHHMM(DateTime dateTime)
		{
			// Uses the current culture for the separator as {0:HH:mm} applies ":" as the time
			// separator.
			return string.Format("{0:HH:mm}", dateTime);
		}

		/// <summary>
		/// Checks if a string of the following format 'HH:MM' contains a valid time
		/// </summary>
		/// <param name='timeHHMM'>
		/// <see cref="System.String"/>
		/// </param>
		/// True if 'HH:MM' is a valid time, False otherwise
		public static bool IsValidTimeHHMM(string timeHHMM)
		{
			// Accepts "H", "HH", "H:M" and "HH:MM" with hours below 24 and minutes below 60; an
			// empty part also counts as valid.
			string[] tokens = timeHHMM.Split(TIME_SEPERATOR);
			return (tokens.Length > 0 && tokens.Length < 3 &&
					 IsValidHour(tokens[0]) && (tokens.Length == 1 || IsValidMinute(tokens[1])) );
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static bool IsValidHour(string hour)
		{
			return (hour.Length <= 2 && StringUtils.IsEmptyOrLess(hour, 24));
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static bool IsValidMinute(string minute)
		{
			return (minute.Length <= 2 && StringUtils.IsEmptyOrLess(minute, 60));
		}
		
		/// <summary>
		/// Converts Unix epoch time (in seconds) to .NET DateTime
		/// </summary>
		/// <param name="unixTimestamp">the Unix time in seconds</param>
		/// <returns>DateTime object converted to UTC time zone</returns>
		public static DateTime DateTimeFromUnixTimestamp(int unixTimestamp)
		{
			// ticks is number of ticks (100 ns) since the Unix epoch
			long ticks = unixTimestamp * 10L*1000*1000;
			// The result has DateTimeKind.Unspecified although the ticks count from UTC.
			return new DateTime(UnixEpoch.Ticks + ticks);		
		}
		
		/// <summary>
		/// Converts .NET DateTime to Unix epoch time (in seconds)
		/// </summary>
		/// <param name="dateTime">.NET DateTime</param>
		/// <returns>the Unix time in seconds</returns>
		public static long UnixTimestampFromDateTime(DateTime dateTime)
		{
		    long ticksSinceUnixEpoch = dateTime.Ticks - UnixEpoch.Ticks;
		    // Division truncates toward zero, so sub-second parts are dropped, also for dates
		    // before 1970.
		    return ticksSinceUnixEpoch / (10*1000*1000);
		}
		
		/// <summary>
		/// Converts a Unix timestamp given in Java epoch format (in ms instead of s)
		///  to a converted .NET DateTime
		/// </summary>
		/// <param name="javaTimestamp">The Java timestamp in ms</param>
		/// <returns>The converted and internally in UTC managed DateTime</returns>
		public static DateTime DateTimeFromJavaTimestamp(long javaTimestamp)
		{
			// ticks is number of ticks (100 ns) since the Unix epoch
			long ticks = javaTimestamp * 10*1000;
			return new DateTime(UnixEpoch.Ticks + ticks);		
		}
		
		/// <summary>
		/// Converts a passed DateTime into a Unix timestamp in Java epoch.
		/// </summary>
		/// <param name="dateTime">The DateTime to convert (either UTC or local time will do)</param>
		/// <returns>the Unix time in ms</returns>
		public static long JavaTimestampFromDateTime(DateTime dateTime)
		{
		    long ticksSinceUnixEpoch = dateTime.Ticks - UnixEpoch.Ticks;
		    // The DateTime kind is ignored; only raw ticks are compared with the UTC epoch.
		    return ticksSinceUnixEpoch / (10*1000);
		}
				
		private static readonly char[] TIME_SEPERATOR = { ':' };

		private static readonly DateTime UnixEpoch =
		    new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}
}
