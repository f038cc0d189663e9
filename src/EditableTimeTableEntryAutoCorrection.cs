/*
 * Normalizes an edited entry's times in a fixed order: HHMM notation, then swapping reversed
 * times, then widening a zero-length span by one minute. The later steps parse the text the first
 * step wrote. An end time that parses to zero minutes makes both later steps leave the entry
 * unchanged.
 */
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.ViewModels;

namespace Semesterplaner.Core
{
  public static class EditableTimeTableEntryAutoCorrection
  {
    public static void AutoCorrect(EditableTimeTableEntryViewModel entry)
    {
      AutoCorrectNotation(entry);
      AutoCorrectStartEnd(entry);
      AutoCorrectDuration(entry);
    }

    static void AutoCorrectNotation(EditableTimeTableEntryViewModel entry)
    {
      entry.EndTime = TimeUtils.CorrectHHMM(entry.EndTime);
      entry.StartTime = TimeUtils.CorrectHHMM(entry.StartTime);
    }

    static void AutoCorrectStartEnd(EditableTimeTableEntryViewModel entry)
    {
      uint toMinutes = entry.EndTime.HHMMToMinutesSinceMidnight();

      if(toMinutes != 0)
      {
        uint fromMinutes = entry.StartTime.HHMMToMinutesSinceMidnight();

        // An end before the start swaps the two, so a start of 14:00 with an end of 9:30 becomes
        // 9:30 to 14:00.
        if(toMinutes < fromMinutes)
        {
          entry.StartTime = toMinutes.MinutesSinceMidnightToHHMM();
          entry.EndTime = fromMinutes.MinutesSinceMidnightToHHMM();
        }
      }
    }

    static void AutoCorrectDuration(EditableTimeTableEntryViewModel entry)
    {
      uint toMinutes = entry.EndTime.HHMMToMinutesSinceMidnight();
      
      if(toMinutes != 0)
      {
        uint fromMinutes = entry.StartTime.HHMMToMinutesSinceMidnight();
        
        if(fromMinutes == toMinutes)
        {
          // Equal times get an end one minute later; at the day's last minute the end wraps to 0.
          entry.EndTime = (toMinutes == TimeTableEntry.LAST_MINUTE_OF_DAY ? 0u : toMinutes + 1).MinutesSinceMidnightToHHMM();
        }
      }
    }
  }
}
