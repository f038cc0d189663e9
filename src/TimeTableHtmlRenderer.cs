/*
 * Builds a complete HTML page that shows the timetable as a week grid for a chosen list of days.
 * Render first fills a TimeTableHtmlRendererData grid from the timetable service's current
 * entries. It then joins the page intro, the head with its CSS, the body and the closing tag. The
 * body holds a fixed copy of the day header, the scrolling grid and a script that highlights the
 * current day and hour and scrolls to a start hour. Each cell's span, class, color and link are
 * read back from the prepared grid, so Prepare must run before any cell is rendered.
 */
using System;
using Cirrious.CrossCore;
using Semesterplaner.Core.Utils;
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core
{
  public sealed class TimeTableHtmlRenderer
  {
    /// <summary>
    /// Each day is split into two side-by-side slot columns, so two overlapping entries can share a
    /// day.
    /// </summary>
    public const uint SLOTS_PER_DAY = 2;
    /// <summary>
    /// Fourteen grid columns divided by two slots gives seven days.
    /// </summary>
    public const uint DAYS_PER_WEEK = TimeTableDataUtils.COLUMNS / SLOTS_PER_DAY;
    public const uint HOURS_PER_DAY = 24;
    /// <summary>
    /// Rows per hour, derived from the grid's row count; used for hour-header rowspans and hour
    /// borders.
    /// </summary>
    public const uint QUARTERS_PER_HOUR = TimeTableDataUtils.ROWS / HOURS_PER_DAY;
    
    /// <summary>
    /// Both name arrays are indexed by day index 0 to 6, with Monday first; an index outside that
    /// range throws.
    /// </summary>
    static readonly string[] _dayOfWeekIndexShortDisplayTexts =
        new string[] { "Mo", "Di", "Mi", "Do", "Fr", "Sa", "So" };
    
    static readonly string[] _dayOfWeekIndexLongDisplayTexts =
        new string[] { "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag", "Sonntag" };
    
    readonly TimeTableHtmlRendererData _data;
    readonly IColorService _colorService;
    /// <summary>
    /// Day indices to show, in header order; the body renders columns only for days in this list.
    /// </summary>
    readonly IList<uint> _days;

    public TimeTableHtmlRenderer(IList<uint> days)
    {
      _data = new TimeTableHtmlRendererData();
      // The color service is resolved once here, while the timetable service is resolved again on
      // every Render.
      _colorService = Mvx.Resolve<IColorService>();
      _days = days;
    }

    public string Render(uint viewOffsetMinutesSinceMidnight)
    {
      // Entries are fetched anew on each call and the reused grid is reset, so one renderer can
      // render repeatedly.
      _data.Prepare(Mvx.Resolve<ITimeTableService>().GetEntries(), _days);
      return RenderPage(viewOffsetMinutesSinceMidnight);
    }

    string RenderPage(uint viewOffsetMinutesSinceMidnight)
    {
      return RenderPageIntro() + RenderPageHeader() + RenderPageBody(viewOffsetMinutesSinceMidnight) + RenderPageOutro();
    }

    static string RenderPageIntro()
    {
      return @"<?xml version=""1.0"" encoding=""utf-8""?>" + @"<!DOCTYPE html>" +
          @"<html xmlns=""http://www.w3.org/1999/xhtml"">";
    }

    string RenderPageHeader()
    {
      return @"<head>" + @"<meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />" + "\n" +
        @"<meta name=""viewport"" content=""target-densitydpi=medium-dpi"" />" +
          RenderPageCSS() + @"</head>";
    }

    private const string STATIC_CSS = "html {\n        -webkit-text-size-adjust: none;\n        -webkit-touch-callout: none; \n        font-size-adjust: 0.52;\n      }\n      body {\n        background: #FFFFFF;\n        color: #333;\n        font-family: Arial, sans-serif;\n        font-size: 16px; \n        font-size: 1rem;\n        font-weight: 700;\n        margin: 0;\n        padding: 0;\n        line-height:1.1;\n      }\n      @media screen and (-webkit-device-pixel-ratio: 0.75) {\n        body {\n          font-weight: 500;\n        }\n      }\n      @media screen and (-webkit-device-pixel-ratio: 1) {\n        body {\n          font-weight: 500;\n        }\n      }\n      @media screen and (-webkit-device-pixel-ratio: 1.5) {\n        body {\n          font-weight: 500;\n        }\n      }\n      table, td {\n        color: #333;\n        line-height:1.1;\n        border-collapse: separate;\n      }\n      #header {\n        position:fixed;\n        top:0px; left:0px; right:0px;\n        width:100%;\n        z-index:3;\n      }\n      #content {\n        z-index:1; margin:0; padding:0;\n        text-align:left;\n      }\n      table {\n        width: 100%;\n      }\n      thead tr {\n        display: block;\n      }\n      thead a, thead a:hover, thead a:link, thead a:visited {\n        color: #333;\n        display: block;\n        text-decoration: none;\n        width: 100%;\n      }\n      tbody {\n        width: 100%; display: block;\n      }\n      tbody th.hidden {\n        background: #FFFFFF;\n        border-bottom: none;\n        border-left: none;\n        border: none;\n        width: 40px;\n      }\n      tbody td {\n        text-align:left;\n        vertical-align:top;\n      }\n      tbody a, tbody a:link, tbody a:visited tbody a:hover {\n        color: #333;\n        display: block;\n        text-decoration: none;\n        width: 100%;\n        line-height:1.1em;\n      }\n      thead th[scope=colgroup] {\n        font-weight:normal;\n      }\n      tbody th[scope=col] {\n        width: 40px;\n      }\n      tbody th[scope=rowgroup] {\n        width: 40px;\n      }\n      th { padding:0; }\n      td { padding:0; }\n      th.hiddencol { background:#BBE3F4; width:1px; }\n      th[scope=col] {\n        border-bottom: 2px solid #DDD;\n      }\n      th[scope=colgroup] {\n        border-bottom: 2px solid #DDD;  \n        padding-bottom:0.8em;\n        padding-top:0.8em;\n        background:#BBE3F4;\n        border-right: 2px solid #BBE3F4;\n      }\n      th[scope=row]{\n        border-right: 2px solid #DDD;\n      }\n      th[scope=rowgroup] {\n        text-align:right;\n        vertical-align: top;\n        border-bottom: 2px solid #DDD;\n        font-weight:normal;\n        padding-top:1px;\n        padding-right:4px;\n        background:#BBE3F4;\n      }\n      th div\n      {\n        border-radius: 6px;\n        padding: 3px 0px 3px 0px;\n        position: relative;\n        background-color: #ffffff;\n        width: 70%;\n        margin-left: auto;\n        margin-right: auto;\n      }\n      .last { border-bottom: 2px solid #DDD; }\n      .right { border-right:2px solid #DDD; }\n      td.termin {\n        font-size: 12px;\n        font-size: 0.75rem;\n        line-height: 0.75;\n        padding:2px;\n        overflow:hidden;\n        word-break:break-all;\n      }\n      td.termin a { display: block; }\n      .today, th[scope=colgroup].today, th[scope=rowgroup].today { background: #DDD; }";

    string RenderPageCSS()
    {
      // Slot width is split across the shown days. With 7 days each slot cell gets 50.05/7 ≈
      // 7.15%, and each day header, spanning both slots, gets twice that, about 14.3%.
      return @"<style type=""text/css"">" + "\n" +
        STATIC_CSS + "\n" + @"tbody td { width:" + ((50.05/_days.Count).GetTechnicalRepresentation()) + "%;}\n" +
        @"thead th[scope=colgroup] { width:" + ((50.05/_days.Count*2).GetTechnicalRepresentation()) + "%;}\n" +
        @"</style>";
    }

    string RenderPageBody(uint viewOffsetMinutesSinceMidnight)
    {
      return @"<body>" + RenderFixedHeader() + RenderPageContent() + RenderJavaScript(viewOffsetMinutesSinceMidnight) + @"</body>";
    }

    static string RenderPageOutro()
    {
      return @"</html>";
    }

    string RenderFixedHeader()
    {
      // Only this fixed header copy carries the D ids and day links, so each D id occurs once in
      // the page.
      return @"<div id=""header"">" + RenderTable(RenderTableHeader(true), @"<tbody></tbody>") + @"</div>";
    }

    string RenderPageContent()
    {
      // The scrolling table repeats the header without ids or links, followed by the quarter-hour
      // rows.
      return @"<div id=""content"">" + RenderTable(RenderTableHeader(false), RenderTimeTableBody()) + @"</div>";
    }

    /// <summary>
    /// markNow removes the previous mark and adds the today class to the elements with id D plus
    /// JavaScript's getDay and H plus the current hour. It then re-arms itself for just after the
    /// next full hour: at 10:42:15 the delay is (17·60 + 44 + 3) s = 1067 s, firing at 11:00:02.
    /// </summary>
    private const string STATIC_JAVASCRIPT = "var day = 0;\n        var hour = 0;\n        var markTimerId = null;\n\n        function markNow()\n        {\n          clearMarkTimer();\n\n          var now = new Date();\n\n          mark(day, hour, false);\n          day = now.getDay();\n          hour = now.getHours();\n          mark(day, hour, true);\n\n          markTimerId = setTimeout(markNow,\n                                   ((59 - now.getMinutes()) * 60 +\n                                   (59 - now.getSeconds()) +\n                                   3) * 1000);\n        }\n\n        function clearMarkTimer()\n        {\n          if(markTimerId != null)\n          {\n            clearTimeout(markTimerId);\n            markTimerId = null;\n          }\n        }\n\n        function mark(day, hour, addMark)\n        {\n          markElement(\"D\" + day, addMark);\n          markElement(\"H\" + hour, addMark);\n        }\n\n        function markElement(id, addMark)\n        {\n          var element = document.getElementById(id);\n\n          if(element)\n          {\n            if(addMark)\n            {\n              element.classList.add(\"today\");\n            }\n            else\n            {\n              element.classList.remove(\"today\");\n            }\n          }\n        }\n\n        function scrollToHour(hour)\n        {\n          window.scrollTo(0, document.getElementById(\"H\" + hour).offsetTop -\n                             document.getElementById(\"H0\").offsetTop);\n        }";

    static string RenderJavaScript(uint viewOffsetMinutesSinceMidnight)
    {
      // The start offset is cut to whole hours, so 450 minutes scrolls to hour 7; scrollToHour
      // measures H7's offset relative to H0.
      return @"<script type=""text/javascript"">" + STATIC_JAVASCRIPT +
        @"markNow();setTimeout(function() { scrollToHour(" + (viewOffsetMinutesSinceMidnight / 60) + @"); }, 100);</script>";
    }

    static string RenderTable(string tableHeader, string tableBody)
    {
      return @"<table border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"">" + tableHeader + tableBody + "</table>";
    }

    string RenderTableHeader(bool addIDs)
    {
      // The leading hidden column and the empty 40px cell line up with the hidden column and the
      // hour header of every body row.
      string result = @"<thead><tr><th class=""hiddencol"">&#160;</th><th scope=""col"" style=""border-right: 2px solid #BBE3F4; background:#BBE3F4;""><div style=""width:40px; display:block; padding:0; margin:0;""></div></th>";

      foreach (uint dayIndex in _days)
      {
        // The D id is DayOfWeekUtils.DayOfWeekIndexToDayOfWeek cast to int, and it must match
        // JavaScript's getDay numbering for markNow to find it. Day links appear only in the fixed
        // header, and only when more than one day is shown.
        result += @"<th colspan=""2"" scope=""colgroup""" + (
          addIDs ? @" id=""D" + (int)DayOfWeekUtils.DayOfWeekIndexToDayOfWeek(dayIndex) + @""">" : @">") +
          RenderHeaderTitle(dayIndex, addIDs && _days.Count > 1) + @"</th>";
      }

      result += @"</tr></thead>";
      return result;
    }

    string RenderHeaderTitle(uint dayIndex, bool addLinks)
    {
      // Full day names are used when three or fewer days are shown, abbreviations otherwise.
      string result = GetDayOfWeekIndexDisplayText(dayIndex, _days.Count <= 3);
      if(addLinks)
      {
        result = @"<a href=""" + AppProtocolURL.ShowTimeTableDayOfWeekURL(dayIndex) + @""">" + result + @"</a>";
      }
      if(_days.Count > 1)
      {
        // The div wrapper takes on the rounded white box style defined for th div in the CSS.
        result = @"<div>" + result + @"</div>";
      }
      return result;
    }

    string RenderTimeTableBody()
    {
      // A final 1px row follows the data rows and spans every shown slot column.
      return @"<tbody>" + RenderTimeTableDataRows() + RenderHiddenTimeTableRow() + @"</tbody>";
    }

    string RenderTimeTableDataRows()
    {
      string result = string.Empty;
      
      for(uint r = 0; r < TimeTableDataUtils.ROWS; r++)
      {
        result += RenderTableDataRow(r);
      }

      return result;
    }
    
    string RenderTableDataRow(uint row)
    {
      // Each data row is the hidden column, an optional hour header, then those cells of all
      // fourteen columns that still need emitting.
      return @"<tr>" + RenderTableDataRowHiddenColumn() + RenderTableDataRowHeader(row) + RenderTableDataRowContent(row) + @"</tr>" + "\n";
    }

    string RenderHiddenTimeTableRow()
    {
      // Colspan is days × 14 / 7, that is two slot columns per shown day, so 3 days gives 6.
      return @"<tr><th class=""hiddencol"" style=""background:#FFF; height:1px;""></th><th class=""hidden""><div style=""width:40px; display:block; padding:0; margin:0; height:1px; border-right:2px solid #FFF;""/></th>" +
        @"<td colspan=""" + _days.Count * TimeTableDataUtils.COLUMNS / DAYS_PER_WEEK + @"""><div style=""width:100%; display:block; padding:0; margin:0; height:1px; ""/></td></tr>";
    }

    static string RenderTableDataRowHiddenColumn()
    {
      return @"<th class=""hiddencol"">&#160;</th>";
    }

    static string RenderTableDataRowHeader(uint row)
    {
      string result = string.Empty;

      // Only the first row of each hour gets a header, spanning all of that hour's rows; its H id
      // is what markNow and scrollToHour look up.
      if(row % QUARTERS_PER_HOUR == 0)
      {
        string hour = (row / QUARTERS_PER_HOUR).ToString();
        result = @"<th id=""H" + hour + @""" rowspan=""" + QUARTERS_PER_HOUR + @""" scope=""rowgroup"">" + hour + @"<sup>00</sup></th>";
      }

      return result;
    }

    string RenderTableDataRowContent(uint row)
    {
      string result = string.Empty;

      for(uint c = 0; c < TimeTableDataUtils.COLUMNS; c++)
      {
        result += RenderTableData(c, row);
      }

      return result;
    }

    string RenderTableData(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);
      string result = string.Empty;

      // Cells covered by another entry's span, or belonging to a hidden day, have zero size and
      // emit nothing.
      if(cell.MustRender)
      {
        string classAttribute = GetTableDataCellClassAttribute(column, row);
        string styleAttribute = GetTableDataCellStyleAttribute(column, row);

        result = (@"<td colspan=""" + cell.width + @""" rowspan=""" + cell.height + @"""")
            .ConcatSeparated(classAttribute, styleAttribute) + ">";

        result += GetCellContentHtml(column, row) + @"</td>";
      }

      return result;
    }

    string GetTableDataCellClassAttribute(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);
      string classKeywords = string.Empty;

      // A right border is added when the cell's right edge reaches the end of a day. Column 3 with
      // width 1 gives 4 % 2 = 0 and gets the border; column 2 with width 1 gives 3 and does not.
      if((column + cell.width) % (TimeTableDataUtils.COLUMNS / DAYS_PER_WEEK) == 0)
      {
        classKeywords = classKeywords.ConcatSeparated("right");
      }

      // The last class marks a cell that ends on an hour boundary: with four rows per hour, row 6
      // with height 2 ends at 8 and gets it.
      if((row + cell.height) % (TimeTableDataUtils.ROWS / HOURS_PER_DAY) == 0)
      {
        classKeywords = classKeywords.ConcatSeparated("last");
      }

      if(cell.entry != null)
      {
        classKeywords = classKeywords.ConcatSeparated("termin");
      }

      if(classKeywords.Length != 0)
      {
        classKeywords = @"class=""" + classKeywords + @"""";
      }

      return classKeywords;
    }

    string GetTableDataCellStyleAttribute(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);

      // Only entry cells get an inline background color.
      return cell.entry != null ? @"style=""background-color:" + GetHtmlColor(cell.entry) + @"""" : string.Empty;
    }

    string GetCellContentHtml(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);

      return cell.entry == null ? EmptyCellContentHtml(column, row) : EntryCellContentHtml(column, row);
    }

    static string EmptyCellContentHtml(uint column, uint row)
    {
      // Both slot columns of a day map to the same day, and the row becomes a start time in
      // minutes. For example, column 5, row 34 creates an entry on day 2 at 34 ×
      // MINUTES_PER_QUARTER minutes.
      return @"<a href=""" + AppProtocolURL.NewTimeTableEntryURL(column / SLOTS_PER_DAY, row * TimeTableEntry.MINUTES_PER_QUARTER) + @""">&#160;</a>";
    }

    string EntryCellContentHtml(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);

      // The link is sized at 17px per spanned row, so a four-row entry is 68px high.
      return @"<a href=""" + AppProtocolURL.EditTimeTableEntryURL(cell.entry.Id) + @""" style=""height:" + (17 * cell.height) + @"px;"">" + CreateEntryInnerHtml(column, row) + @"</a>";
    }

    string CreateEntryInnerHtml(uint column, uint row)
    {
      TimeTableHtmlRendererData.Cell cell = _data.GetCell(column, row);
      // The entry renderer is told whether more than two days are shown, along with the row span
      // and the entry.
      return TimeTableEntryHtmlRenderer.CreateHtml(_days.Count > 2, cell.height, cell.entry);
    }

    string GetHtmlColor(TimeTableEntry entry)
    {
      Color color = _colorService.GetColor(entry.ColorId);
      // Weekly entries use the color's main RGB and all others its variant, written as # plus six
      // uppercase hex digits, for example #BBE3F4.
      return String.Format("#{0:X6}", entry.IsWeekly ? color.RGB : color.VariantRGB);
    }

    static string GetDayOfWeekIndexDisplayText(uint dayOfWeekIndex, bool verbose)
    {
      return verbose ? _dayOfWeekIndexLongDisplayTexts[dayOfWeekIndex] : _dayOfWeekIndexShortDisplayTexts[dayOfWeekIndex];
    }
  }
}
