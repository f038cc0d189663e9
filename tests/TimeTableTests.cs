/*
 * Drives the timetable screens through AppRun: the generated week and day HTML, the entry editor,
 * deletion, the entry cap and app links. Entries are usually stored directly with the Store
 * helper, and views are opened by command or by passing a link string to run.Do. The HTML is read
 * from TimeTableHtml and checked by counting literal fragments. Confirmations are answered in
 * advance through run.Answers. A refusal appears as notice text in run.Output while
 * run.Host.Current stays on the current screen.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Semesterplaner.Core;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class TimeTableTests
    {
        /// <summary>
        /// CreateEntry sets the day and start; the end and acronym are filled in before StoreEntry.
        /// The entry is returned so its generated Id can be used in links.
        /// </summary>
        private static TimeTableEntry Store(AppRun run, uint day, uint from, uint to, string acronym)
        {
            var service = run.Resolve<ITimeTableService>();
            var entry = service.CreateEntry(day, from);
            entry.ToMinutesSinceMidnight = to;
            entry.Acronym = acronym;
            service.StoreEntry(entry);
            return entry;
        }

        /// <summary>
        /// Escaping makes the fragment match literally, so quotes and equals signs in the cell
        /// markup are not read as pattern syntax. The result is the number of non-overlapping
        /// occurrences.
        /// </summary>
        private static int Count(string html, string text)
        {
            return Regex.Matches(html, Regex.Escape(text)).Count;
        }

        [Fact]
        public void WeekViewShowsEntriesSideBySideAndTheWeekendOnlyWithEntries()
        {
            using (var run = new AppRun())
            {
                var first = Store(run, 0, 480, 570, "MAT");
                Store(run, 0, 510, 600, "PHY");
                Store(run, 1, 480, 525, "BWL");
                run.Do("ShowTimeTableCommand");
                var view = run.Screen<TimeTableViewModel>();

                var html = view.TimeTableHtml;
                // MAT (480–570) and PHY (510–600) overlap, so each gets one of Monday's two
                // columns and 90 / 15 = 6 rows. BWL is alone on Tuesday, so it spans both columns
                // for 45 / 15 = 3 rows.
                Assert.Equal(2, Count(html, "<td colspan=\"1\" rowspan=\"6\""));
                Assert.Equal(1, Count(html, "<td colspan=\"2\" rowspan=\"3\""));
                Assert.Contains(AppProtocolURL.EditTimeTableEntryURL(first.Id), html);
                Assert.Contains("MAT", html);
                // Free slots carry new-entry links; this one is Friday (index 4) at 1425 minutes,
                // the day's last quarter, 23:45.
                Assert.Contains(AppProtocolURL.NewTimeTableEntryURL(4, 1425), html);
                Assert.Contains("background-color:#3ED3FF", html);
                // Without weekend entries there is no Saturday link. A single Sunday entry adds
                // links for both weekend days, and reading TimeTableHtml again shows it without
                // reopening the screen.
                Assert.DoesNotContain(AppProtocolURL.ShowTimeTableDayOfWeekURL(5), html);

                Store(run, 6, 600, 660, "SPO");
                html = view.TimeTableHtml;
                Assert.Contains(AppProtocolURL.ShowTimeTableDayOfWeekURL(5), html);
                Assert.Contains(AppProtocolURL.ShowTimeTableDayOfWeekURL(6), html);
            }
        }

        [Fact]
        public void SingleDayViewShowsOneDayAndCreatesEntriesThere()
        {
            using (var run = new AppRun())
            {
                // 600–690 minutes is 10:00–11:30 on Wednesday (index 2), the day that the link
                // below opens.
                Store(run, 2, 600, 690, "MAT");
                run.Do("link " + AppProtocolURL.ShowTimeTableDayOfWeekURL(2));
                var view = run.Screen<TimeTableViewModel>();
                Assert.True(view.ShowsSingleDay);
                Assert.Contains("Mittwoch", view.TimeTableHtml);
                Assert.DoesNotContain("Montag", view.TimeTableHtml);
                Assert.Contains("10:00 - 11:30", view.TimeTableHtml);

                // A new entry started from the single-day view takes that view's day.
                run.Do("NewEntryCommand");
                Assert.Equal(DayOfWeek.Wednesday, run.Screen<EditTimeTableEntryViewModel>().EditingEntry.DayOfWeek);
            }
        }

        [Fact]
        public void NewEntryIsRefusedAtSeventyEntries()
        {
            using (var run = new AppRun())
            {
                // i % 7 spreads the 70 entries over all seven days, ten per day, each a 10-minute
                // slot from midnight.
                for (uint i = 0; i < 70; i++) Store(run, i % 7, 0, 10, "X");
                run.Do("ShowTimeTableCommand");
                run.Do("NewEntryCommand");
                // The refusal keeps the timetable as the current screen and only writes a notice.
                Assert.IsType<TimeTableViewModel>(run.Host.Current);
                Assert.Contains("Hinweis: Hinzufügen nicht möglich", run.Output.ToString());
            }
        }

        [Fact]
        public void DeleteAllClearsTheWeekOrOnlyTheShownDayAfterYes()
        {
            using (var run = new AppRun())
            {
                Store(run, 0, 480, 525, "MAT");
                Store(run, 3, 480, 525, "PHY");
                Store(run, 3, 600, 645, "BWL");
                var service = run.Resolve<ITimeTableService>();

                run.Do("link " + AppProtocolURL.ShowTimeTableDayOfWeekURL(3));
                // In the Thursday view (index 3), "nein" deletes nothing. "ja" then deletes only
                // Thursday's two entries and leaves Monday's MAT.
                run.Answers.Enqueue("nein");
                run.Do("DeleteEntriesCommand");
                Assert.Equal(3, service.GetEntries().Count());
                run.Answers.Enqueue("ja");
                run.Do("DeleteEntriesCommand");
                Assert.Equal("MAT", Assert.Single(service.GetEntries()).Acronym);

                run.Do("CloseCommand");
                run.Do("ShowTimeTableCommand");
                // Back in the week view, the short answer "j" also counts as yes and clears every
                // day.
                run.Answers.Enqueue("j");
                run.Do("DeleteEntriesCommand");
                Assert.Empty(service.GetEntries());
            }
        }

        [Fact]
        public void SaveCorrectsTimesAndRefusesAThirdOverlappingEntry()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowTimeTableCommand");
                run.Do("NewEntryCommand");
                run.Do("EditingEntry.Acronym MAT");
                // A start of 9:30 after an end of 8 is swapped on save, giving 480 to 570 minutes.
                run.Do("EditingEntry.StartTime 9:30");
                run.Do("EditingEntry.EndTime 8");
                run.Do("SaveAndCloseCommand");
                var stored = Assert.Single(run.Resolve<ITimeTableService>().GetEntries());
                Assert.Equal(new uint[] { 480, 570 }, new[] { stored.FromMinutesSinceMidnight, stored.ToMinutesSinceMidnight });

                // The new entry runs 525–555 minutes and overlaps both MAT (480–570) and PHY
                // (540–600). That would put three entries in the same period, so saving is refused
                // and the editor stays open.
                Store(run, 0, 540, 600, "PHY");
                run.Do("NewEntryCommand");
                run.Do("EditingEntry.StartTime 8:45");
                run.Do("EditingEntry.EndTime 9:15");
                run.Do("SaveAndCloseCommand");
                Assert.Contains("Hinweis: Speichern nicht möglich: Im gleichen Zeitraum finden bereits zu viele Veranstaltungen statt.", run.Output.ToString());
                Assert.IsType<EditTimeTableEntryViewModel>(run.Host.Current);

                // A start that is not a time also blocks saving, and the stored count stays at 2.
                run.Do("EditingEntry.StartTime ab");
                run.Do("SaveAndCloseCommand");
                Assert.IsType<EditTimeTableEntryViewModel>(run.Host.Current);
                Assert.Equal(2, run.Resolve<ITimeTableService>().GetEntries().Count());
            }
        }

        [Fact]
        public void EditorKeepsTextLimitsAndDeletesTheEntry()
        {
            using (var run = new AppRun())
            {
                var entry = Store(run, 1, 480, 525, "MAT");
                run.Do("link " + AppProtocolURL.EditTimeTableEntryURL(entry.Id));
                var editor = run.Screen<EditTimeTableEntryViewModel>();
                // Title accepts 24 characters and ignores a 25-character value. A 7-letter acronym
                // and a 25-character interval text are ignored too, each keeping its previous
                // value.
                run.Do("EditingEntry.Title " + new string('x', 24));
                run.Do("EditingEntry.Title " + new string('y', 25));
                run.Do("EditingEntry.Acronym TOOLONG");
                run.Do("EditingEntry.IsWeekly false");
                run.Do("EditingEntry.IntervalDescription 14-tägig");
                run.Do("EditingEntry.IntervalDescription zu lang für ein Intervall");
                Assert.Equal(new[] { new string('x', 24), "MAT", "14-tägig" }, new[] { editor.EditingEntry.Title, editor.EditingEntry.Acronym, editor.EditingEntry.IntervalDescription });
                // Suggestions come from acronyms already stored, here the entry's own MAT.
                Assert.Equal(new[] { "MAT" }, editor.AcronymSuggestions);

                // The day is chosen by its English name; friday is stored as index 4, counting
                // Monday as 0.
                run.Do("SelectDayOfWeekCommand friday");
                run.Do("SaveAndCloseCommand");
                Assert.Equal(4u, run.Resolve<ITimeTableService>().GetEntry(entry.Id).DayOfWeekIndex);

                run.Do("link " + AppProtocolURL.EditTimeTableEntryURL(entry.Id));
                run.Do("DeleteAndCloseCommand");
                Assert.Empty(run.Resolve<ITimeTableService>().GetEntries());
            }
        }

        [Fact]
        public void NewEntryIsCompletedFromAStoredEntryWithTheSameAcronymUntilEditedByHand()
        {
            using (var run = new AppRun())
            {
                // The template is changed after Store and stored again before the editor looks it
                // up by acronym.
                var template = Store(run, 2, 480, 525, "MAT");
                template.Title = "Mathematik";
                template.ColorId = 5;
                template.IsWeekly = false;
                template.IntervalDescription = "14-tägig";
                run.Resolve<ITimeTableService>().StoreEntry(template);

                run.Do("ShowTimeTableCommand");
                run.Do("NewEntryCommand");
                var entry = run.Screen<EditTimeTableEntryViewModel>().EditingEntry;
                // The acronym typed in lower case still finds MAT and copies the title, colour,
                // weekly flag and interval text.
                run.Do("EditingEntry.Acronym mat");
                Assert.Equal(new object[] { "Mathematik", 5u, false, "14-tägig" }, new object[] { entry.Title, entry.SelectedColor.Id, entry.IsWeekly, entry.IntervalDescription });
                // An acronym with no stored match resets the copied values to no title and weekly.
                run.Do("EditingEntry.Acronym xyz");
                Assert.Equal(new object[] { null, true }, new object[] { entry.Title, entry.IsWeekly });

                // Once the title has been typed by hand, a matching acronym no longer overwrites
                // it.
                run.Do("EditingEntry.Title Eigener Titel");
                run.Do("EditingEntry.Acronym MAT");
                Assert.Equal("Eigener Titel", entry.Title);
            }
        }

        [Fact]
        public void ChoosingAColourChangesTheEntryBeingEdited()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowTimeTableCommand");
                run.Do("NewEntryCommand");
                run.Do("ChooseColorCommand");
                var chooser = run.Screen<ChooseColorViewModel>();
                // For a new entry the chooser opens on colour id 1 and lists 23 colours; the item
                // at index 4 has id 5.
                Assert.Equal(1u, chooser.SelectedColor.Id);
                Assert.Equal(23, chooser.Colors.Count);
                run.Do("SelectedColor Colors[4]");
                run.Do("CloseCommand");
                Assert.Equal(5u, run.Screen<EditTimeTableEntryViewModel>().EditingEntry.SelectedColor.Id);
            }
        }

        [Fact]
        public void AppLinksBecomeRequestsAndUnknownCommandsThrow()
        {
            using (var run = new AppRun())
            {
                var entry = Store(run, 1, 480, 525, "MAT");

                // A show link ending in day 4 becomes a timetable request whose viewHint is "4".
                var show = ViewModelUtils.CreateViewModelRequest(AppProtocolURL.Parse("sempla:timetable/show/4"));
                Assert.Equal(typeof(TimeTableViewModel), show.ViewModelType);
                Assert.Equal("4", show.ParameterValues["viewHint"]);

                var create = ViewModelUtils.CreateViewModelRequest(AppProtocolURL.Parse(AppProtocolURL.NewTimeTableEntryURL(2, 510)));
                Assert.Equal(typeof(EditTimeTableEntryViewModel), create.ViewModelType);
                // The request for a new-entry link at 510 minutes gets an end of 555, 45 minutes
                // later.
                Assert.Equal(new[] { "2", "510", "555" }, new[] { create.ParameterValues["DayOfWeekIndex"], create.ParameterValues["FromMinutesSinceMidnight"], create.ParameterValues["ToMinutesSinceMidnight"] });

                var edit = ViewModelUtils.CreateViewModelRequest(AppProtocolURL.Parse(AppProtocolURL.EditTimeTableEntryURL(entry.Id)));
                // The request from an edit link carries the stored entry's fields, such as its
                // acronym, not only its Id.
                Assert.Equal(entry.Id, edit.ParameterValues["Id"]);
                Assert.Equal("MAT", edit.ParameterValues["Acronym"]);

                // Parse throws ArgumentException for an unknown action in the app scheme and for a
                // link outside that scheme.
                Assert.Throws<ArgumentException>(() => AppProtocolURL.Parse("sempla:timetable/open/1"));
                Assert.Throws<ArgumentException>(() => AppProtocolURL.Parse("http://www.publisher.example"));
            }
        }
    }
}
