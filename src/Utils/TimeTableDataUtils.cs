/*
 * Maps entries to positions in a fourteen-column grid, where each day owns columns 2·day and
 * 2·day+1. Two entries on the same day overlap when the earlier one's last row reaches the later
 * one's first row. An entry that overlaps nothing spans both columns; otherwise it takes one,
 * chosen against an overlapping entry that started no later.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Utils
{
  public sealed class TimeTableDataUtils
  {
    public const uint COLUMNS = 7 * 2;
    public const uint ROWS = 24 * 60 / TimeTableEntry.MINUTES_PER_QUARTER;

    readonly IEnumerable<TimeTableEntry> _dataSource;

    public TimeTableDataUtils(IEnumerable<TimeTableEntry> dataSource)
    {
      _dataSource = dataSource;
    }
    
    public uint GetColumnIndex(TimeTableEntry entry)
    {
      uint result = entry.DayOfWeekIndex * 2;
      TimeTableEntry firstEntry = GetAlreadyStartedSimultaneousEntries(entry).FirstOrDefault();

      // The first overlapping entry that started no later decides. With equal starts, the entry
      // with the larger Id takes the right slot. Otherwise the entry moves right only if that
      // earlier entry sits in the left slot: A from 9:00 to 11:00 in column 2·day pushes a 10:00
      // entry B to column 2·day+1.
      if(firstEntry != null)
      {
        if(firstEntry.FromMinutesSinceMidnight == entry.FromMinutesSinceMidnight)
        {
          if(firstEntry.Id.CompareTo(entry.Id) < 0)
          {
            result++;
          }
        }
        else if(result == GetColumnIndex(firstEntry))
        {
          result++;
        }
      }

      return result;
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint GetRowIndex(TimeTableEntry entry)
    {
      // Assumes four rows per hour and subtracts one, so QuarterOfHour must return 1 for an hour's
      // first quarter to land on row hour·4.
      return entry.FromMinutesSinceMidnight.Hour24H() * 4 + entry.FromMinutesSinceMidnight.QuarterOfHour() - 1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint GetWidthInColumns(TimeTableEntry entry)
    {
      return (uint) (GetSimultaneousEntries(entry).FirstOrDefault() == null ? 2 : 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint GetHeightInRows(TimeTableEntry entry)
    {
      return entry.FromMinutesSinceMidnight.DurationInQuarters(entry.ToMinutesSinceMidnight);
    }

    public IEnumerable<TimeTableEntry> GetSimultaneousEntries(TimeTableEntry reference)
    {
      return _dataSource.Where(entry => (entry.Id != reference.Id) && AtSameDayAndQuarterOfHour(entry, reference));
    }

    public IEnumerable<TimeTableEntry> GetAlreadyStartedSimultaneousEntries(TimeTableEntry reference)
    {
      return GetSimultaneousEntries(reference).Where(entry => entry.FromMinutesSinceMidnight <= reference.FromMinutesSinceMidnight);
    }

    bool AtSameDayAndQuarterOfHour(TimeTableEntry a, TimeTableEntry b)
    {
      if(a.FromMinutesSinceMidnight > b.FromMinutesSinceMidnight)
      {
        return AtSameDayAndQuarterOfHour(b, a);
      }
      else // here: a.FromMinutesSinceMidnight <= b.FromMinutesSinceMidnight
      {
        // Compares a's inclusive last row with b's first row.
        return (a.DayOfWeekIndex == b.DayOfWeekIndex) && (GetRowIndex(a) + GetHeightInRows(a) - 1 >= GetRowIndex(b));
      }
    }
  }
}
