/*
 * Turns a TimeTableEntry into display text sized to the number of rows available, and into HTML.
 * When brief, CreateText uses only the acronym. Otherwise it builds a one-line, two-line or
 * multi-line layout from the time range, interval description, title, acronym and description.
 * CreateHtml encodes that text, turns newlines into <br/> and italicises entries that are not
 * weekly.
 */
using System;
using System.Runtime.CompilerServices;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core
{
	public static class TimeTableEntryHtmlRenderer
	{
		public static string CreateHtml(bool brief, uint rows, TimeTableEntry entry)
		{
			return FlavoredHtml(CreateText(brief, rows, entry), !entry.IsWeekly);
		}
		
		public static string CreateText(bool brief, uint rows, TimeTableEntry entry)
		{
			return brief ? CreateBriefText(entry) : CreateVerboseText(entry, rows);
		}
		
		private static string CreateBriefText(TimeTableEntry entry)
		{
			return StringOrDefault(entry.Acronym, "(k.A.)");
		}
		
		private static string CreateVerboseText(TimeTableEntry entry, uint rows)
		{
			if (rows == 1)
			{
				return CreateOneLiner(entry);
			}
			if (rows == 2)
			{
				return CreateTwoLiner(entry);
			}
			// A rows value of 0 also lands here, and CreateMultiliner returns an empty string for
			// it.
			return CreateMultiliner(entry, rows);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string CreateOneLiner(TimeTableEntry entry)
		{
			return StringUtils.ConcatSeparated(GetStartAndEnd(entry), 
							StringOrDefault(entry.Acronym, entry.IntervalDescription)); 		
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string CreateTwoLiner(TimeTableEntry entry)
		{
			// The first line is the time range plus the interval description; the second line is
			// the title, or the acronym if the title is null or empty.
			return StringUtils.ConcatSeparated(GetStartAndEnd(entry), 
							entry.IntervalDescription) + "\n" + 
						StringOrDefault(entry.Title, entry.Acronym); 		
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string CreateMultiliner(TimeTableEntry entry, uint rows)
		{
			// The rows < 2 guard keeps rows - 2 from wrapping around as an unsigned value. With
			// rows = 4, the two-liner is followed by at most 2 description lines.
			return rows < 2 ? string.Empty :
				CreateTwoLiner(entry) + "\n" + GetLines(entry.Description, rows - 2);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string GetLines(string multilineText, uint rows)
		{
			string result = string.Empty;
			if (!string.IsNullOrEmpty(multilineText))
			{
				string[] lines = multilineText.Split(new char[]{'\n'});
				for (uint i = 0; i < Math.Min(rows, lines.Length); ++i)
				{
					if (i > 0)
					{
						result += "\n";
					}
					result += lines[i];
				}
				// If the description has more lines than fit, e.g. 5 lines with rows = 2, only the
				// first two are kept and " (...)" marks the cut.
				if (rows < lines.Length)
				{
					result += " (...)";
				}
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string GetStartAndEnd(TimeTableEntry entry)
		{
			return TimeUtils.MinutesSinceMidnightToHHMM(entry.FromMinutesSinceMidnight) + 
					" - " + 
					TimeUtils.MinutesSinceMidnightToHHMM(entry.ToMinutesSinceMidnight); 		
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string StringOrDefault(string candidate, string defaultValue)
		{
			return string.IsNullOrEmpty(candidate) ? defaultValue : candidate;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static string FlavoredHtml(string plainText, bool addIrregularEffect)
		{
			string result = string.Empty;
			if (!string.IsNullOrEmpty(plainText))
			{
			    // Encoding comes before the <br/> replacement so that the inserted tags are not
			    // escaped themselves.
			    result = System.Net.WebUtility.HtmlEncode(plainText).Replace("\n", "<br/>");
				if (addIrregularEffect)
				{
					result = "<i>" + result + "</i>";
				}
			}
			
			return result;
		}
	}
}
