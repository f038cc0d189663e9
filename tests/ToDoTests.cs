/*
 * Tests the to-do list and editor through AppRun: ordering, the done filter, bulk deletion, the
 * count limits and how the editor saves dates and reminders. The Store helper writes to-dos
 * directly through IToDoService, and Titles reads the titles in the list screen's current order.
 * Editor fields are set by property name with run.Do before SaveAndCloseCommand. Reminder effects
 * are checked through IScheduledNotificationDatabaseService.
 */
using System;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class ToDoTests
    {
        private static ToDo Store(AppRun run, string title, DateTime due, bool done = false)
        {
            var service = run.Resolve<IToDoService>();
            var toDo = service.CreateToDo();
            toDo.Title = title;
            toDo.Faelligkeitsdatum = due;
            toDo.IsDone = done;
            service.StoreToDo(toDo);
            return toDo;
        }

        private static string[] Titles(AppRun run)
        {
            return run.Screen<ToDoListViewModel>().ToDoViewModels.Select(viewModel => viewModel.ToDo.Title).ToArray();
        }

        [Fact]
        public void ListSortsByDueDateThenTitleTicksDoneAndDeletesTheShownOnes()
        {
            using (var run = new AppRun())
            {
                var tomorrow = DateTime.Today.AddDays(1);
                Store(run, "Bibliothek", tomorrow);
                Store(run, "Anmeldung", tomorrow);
                // A due date of DateTime.MinValue sorts after the real dates, not first.
                Store(run, "Sport", DateTime.MinValue);
                Store(run, "Abgabe", DateTime.Today);
                Store(run, "Erledigt", DateTime.Today, true);
                run.Do("ShowToDoListCommand");
                // The list orders by due date, then by title when dates are equal (Anmeldung
                // before Bibliothek); the done entry is hidden.
                Assert.Equal(new[] { "Abgabe", "Anmeldung", "Bibliothek", "Sport" }, Titles(run));

                // Marking the first entry as done removes it from the open list at once.
                run.Do("ToDoViewModels[0].IsDone true");
                Assert.Equal(new[] { "Anmeldung", "Bibliothek", "Sport" }, Titles(run));
                run.Do("ShowDoneToDoEntries true");
                // With done entries shown, they follow the open ones instead of mixing in by date.
                Assert.Equal(new[] { "Anmeldung", "Bibliothek", "Sport", "Abgabe", "Erledigt" }, Titles(run));

                run.Do("ShowDoneToDoEntries false");
                // After "ja", DeleteCommand removes only the entries shown, and the two done ones
                // remain.
                run.Answers.Enqueue("ja");
                run.Do("DeleteCommand");
                Assert.Empty(Titles(run));
                Assert.Equal(2, run.Resolve<IToDoService>().GetDoneToDoList().Count);
            }
        }

        [Fact]
        public void NewToDoIsRefusedFromThirtyAndOffersToDeleteDoneOnesAtSixtyFour()
        {
            using (var run = new AppRun())
            {
                // The first of the 30 is done, and creating a new to-do is still refused at 30
                // stored.
                for (var i = 0; i < 30; i++) Store(run, "T" + i, DateTime.MinValue, i == 0);
                run.Do("ShowToDoListCommand");
                run.Do("NewEntryCommand");
                Assert.IsType<ToDoListViewModel>(run.Host.Current);
                Assert.Contains("Hinweis: Hinzufügen nicht möglich", run.Output.ToString());

                for (var i = 30; i < 64; i++) Store(run, "T" + i, DateTime.MinValue);
                run.Answers.Enqueue("ja");
                run.Do("NewEntryCommand");
                // At 64 the notice becomes a question, and after the "ja" answer GetToDoList
                // returns 63.
                Assert.Contains("Frage: Hinzufügen nicht möglich", run.Output.ToString());
                Assert.Equal(63, run.Resolve<IToDoService>().GetToDoList().Count);
            }
        }

        [Fact]
        public void EditorMergesDueAndReminderTimesOnSaveAndDeletes()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowToDoListCommand");
                run.Do("NewEntryCommand");
                run.Do("Title Hausarbeit abgeben");
                // A 25-character title is ignored, and the earlier title stays.
                run.Do("Title " + new string('x', 25));
                run.Do("Note Kapitel 3 fehlt noch");
                run.Do("FaelligkeitsdatumAvailable true");
                // The date and the time string are separate fields that saving merges, so 14:30
                // and 8:5 become the times of the due and reminder dates, with 8:5 read as 08:05.
                run.Do("FaelligkeitsdatumToUse 2099-01-15 00:00");
                run.Do("FaelligkeitsdatumAsTimeString 14:30");
                run.Do("ReminderEnabled true");
                run.Do("ReminderDateToUse 2099-01-14 00:00");
                run.Do("ReminderDateAsTimeString 8:5");
                run.Do("SelectReminderRepeatIntervalCommand weekly");
                run.Do("SaveAndCloseCommand");

                var stored = Assert.Single(run.Resolve<IToDoService>().GetToDoList());
                Assert.Equal(new object[] { "Hausarbeit abgeben", "Kapitel 3 fehlt noch", new DateTime(2099, 1, 15, 14, 30, 0), new DateTime(2099, 1, 14, 8, 5, 0) },
                    new object[] { stored.Title, stored.Note, stored.Faelligkeitsdatum, stored.ReminderDate });
                var record = Assert.Single(run.Resolve<IScheduledNotificationDatabaseService>().GetScheduledNotifications());
                // Saving with a reminder schedules one notification with the chosen repeat
                // interval.
                Assert.Equal(ScheduledNotification.RepeatIntervalEnum.Weekly, record.RepeatInterval);

                run.Do("EditCommand ToDoViewModels[0]");
                run.Do("ReminderEnabled false");
                // Cancel discards the edit, so the reminder stays on.
                run.Do("CancelAndCloseCommand");
                Assert.True(run.Resolve<IToDoService>().GetToDoForId(stored.Id).ReminderEnabled);

                run.Do("EditCommand ToDoViewModels[0]");
                // Deleting the to-do also removes its scheduled notification.
                run.Do("DeleteAndCloseCommand");
                Assert.Empty(run.Resolve<IToDoService>().GetToDoList());
                Assert.Empty(run.Resolve<IScheduledNotificationDatabaseService>().GetScheduledNotifications());
            }
        }
    }
}
