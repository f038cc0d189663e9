/*
 * Builds and parses the app's own timetable links of the form
 * sempla:timetable/<command>/<parameters>. The static builders produce these strings. Parse checks
 * the scheme and hands the string to the private constructor, which reads the second '/'-separated
 * token as a TimeTableCommand and keeps the remaining tokens as string parameters.
 */
using System;
using System.Runtime.CompilerServices;

namespace Semesterplaner.Core
{
	/// <remarks>
	/// sempla://timetable/(show|new|edit)/id
	/// </remarks>
	public sealed class AppProtocolURL
	{
		public TimeTableCommand Command
		{
			get { return _command; }
			private set { _command = value; }
		}
		
		public string[] Parameters
		{
			get { return _parameters; }
			private set { _parameters = value; }
		}
		
		private AppProtocolURL(string url)
		{
			// For "sempla:timetable/New/1/480" the tokens are ["sempla:timetable", "New", "1",
			// "480"]: index 1 is parsed ignoring case, and index 2 onward become Parameters ["1",
			// "480"].
			string[] tokens = url.Split(new char[] {'/'});
			
			Command = (TimeTableCommand)Enum.Parse(typeof(TimeTableCommand), 
					tokens[1], true);
			Parameters = ExtractParameters(tokens);
		}	
		
		public static bool IsAppProtocolURL(string url)
		{
			return url != null && url.StartsWith(APP_PROTOCOL, 
					StringComparison.OrdinalIgnoreCase);
		}
		
		public static string ShowTimeTableDayOfWeekURL(uint dayOfWeekIndex)
		{
			return TIMETABLE_URL + TimeTableCommand.Show + "/" + dayOfWeekIndex; 
		}
		
		public static string EditTimeTableEntryURL(string id)
		{
			return TIMETABLE_URL + TimeTableCommand.Edit + "/" + id; 
		}
		
		public static string NewTimeTableEntryURL(uint dayOfWeekIndex, uint minutesSinceMidnight)
		{
			return TIMETABLE_URL + TimeTableCommand.New + "/" + dayOfWeekIndex + 
					"/" + minutesSinceMidnight; 
		}
		
		public static AppProtocolURL Parse(string url)
		{
			if (IsAppProtocolURL(url))
			{
				// Any constructor failure, such as an unknown command or a URL without '/', is
				// swallowed and reported by the ArgumentException below instead.
				try
				{
					return new AppProtocolURL(url);
				}
				catch
				{
				}
			}
			throw new ArgumentException("Unable to parse URL " + (url ?? "(null)"));
		}
				
		private static string[] ExtractParameters(string[] tokens)
		{
			string[] endParams = new string[tokens.Length - 2];
			for (uint i=0; i < endParams.Length; ++i)
			{
				endParams[i] = tokens[i + 2];
			}
			return endParams;
		}

		
		private const string APP_PROTOCOL = "sempla:";
		private const string TIMETABLE_URL = APP_PROTOCOL + "timetable/";
		
		private TimeTableCommand _command;
		private string[] _parameters;
	}
}
