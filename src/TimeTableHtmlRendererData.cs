/*
 * Holds a grid of fourteen slot columns by ROWS quarter-hour rows that gives the renderer each
 * cell's colspan, rowspan and entry. Prepare must run before GetCell. It resets the grid so that
 * cells of shown days are 1×1 and cells of other days are 0×0. It then writes each shown-day
 * entry's span at its starting cell and zeroes the cells that span covers.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core
{
  public sealed class TimeTableHtmlRendererData
  {
    public struct Cell
    {
      public uint width;
      public uint height;
      public TimeTableEntry entry;
      
      /// <summary>
      /// A zero width or height marks a cell swallowed by a neighbour's span or belonging to a
      /// hidden day.
      /// </summary>
      public bool MustRender
      {
        get { return width > 0 && height != 0; }
      }
    }

    TimeTableDataUtils _positioner;
    readonly Cell[,] _table = new Cell[TimeTableDataUtils.COLUMNS, TimeTableDataUtils.ROWS];

    public TimeTableHtmlRendererData()
    {
    }

    public void Prepare(IEnumerable<TimeTableEntry> source, IList<uint> daysToRender)
    {
      Init(source, daysToRender);

      foreach (TimeTableEntry entry in GetEntriesOfDays(source, daysToRender))
      {
        Prepare(entry);
      }
    }

    public Cell GetCell(uint column, uint row)
    {
      return _table[column, row];
    }

    void Init(IEnumerable<TimeTableEntry> source, IList<uint> daysToRender)
    {
      // The positioner sees the unfiltered source; overlaps are only counted within one day
      // anyway.
      _positioner = new TimeTableDataUtils(source);
      Reset(daysToRender);
    }

    void Reset(ICollection<uint> daysToRender)
    {
      for (uint c = 0; c < TimeTableDataUtils.COLUMNS; c++)
      {
        uint renderDimensions = (uint) (daysToRender.Contains(GetDay(c)) ? 1 : 0);
        
        for (uint r = 0; r < TimeTableDataUtils.ROWS; r++)
        {
          _table[c, r].width = renderDimensions;
          _table[c, r].height = renderDimensions;
          _table[c, r].entry = null;
        }
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static uint GetDay(uint columnIndex)
    {
      // With two slot columns per day, column 9 belongs to day 4.
      return columnIndex / TimeTableHtmlRenderer.SLOTS_PER_DAY;
    }

    void Prepare(TimeTableEntry entry)
    {
      uint columnIndex = _positioner.GetColumnIndex(entry);
      uint rowIndex = _positioner.GetRowIndex(entry);
      uint columns = _positioner.GetWidthInColumns(entry);
      uint rows = _positioner.GetHeightInRows(entry);
      _table[columnIndex, rowIndex].width = columns;
      _table[columnIndex, rowIndex].height = rows;
      _table[columnIndex, rowIndex].entry = entry;
      // For an entry at column 4, row 32, two columns wide and three rows high, rows 33–34 of
      // column 4 and rows 32–34 of column 5 are zeroed.
      CollapseCells(columnIndex, rowIndex, columns, rows);
    }

    void CollapseCells(uint columnIndex, uint rowIndex, uint columns, uint rows)
    {
      if (rows > 1)
      {
        CollapseRows(columnIndex, rowIndex + 1, rows - 1);
      }

      if (columns > 1)
      {
        for (uint c = columnIndex + 1; c < columnIndex + columns; c++)
        {
          CollapseRows(c, rowIndex, rows);
        }
      }
    }

    void CollapseRows(uint columnIndex, uint rowIndex, uint rowsToCollapse)
    {
      // Counts down, zeroing rows rowIndex to rowIndex + rowsToCollapse − 1 of one column.
      for (; rowsToCollapse != 0; rowsToCollapse--)
      {
        _table[columnIndex, rowIndex + rowsToCollapse - 1].width = 0;
        _table[columnIndex, rowIndex + rowsToCollapse - 1].height = 0;
      }
    }

    static IEnumerable<TimeTableEntry> GetEntriesOfDays(IEnumerable<TimeTableEntry> source, ICollection<uint> days)
    {
      return source.Where(entry => days.Contains(entry.DayOfWeekIndex));
    }
  }
}
