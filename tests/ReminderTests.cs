/*
 * Checks how storing a to-do keeps its reminder record in step: one record per to-do, removed when
 * the to-do is done, and past reminders kept only when they repeat and reprinted on restart.
 */
using System;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Xunit;

namespace Semesterplaner.Tests
{
    public class ReminderTests
    {
        [Fact]
        public void ReminderIsScheduledKeptAndCancelledWithTheToDo()
        {
            using (var run = new AppRun())
            {
                var toDos = run.Resolve<IToDoService>();
                var records = run.Resolve<IScheduledNotificationDatabaseService>();
                var toDo = toDos.CreateToDo();
                toDo.Title = "Klausur";
                toDo.ReminderEnabled = true;
                toDo.ReminderDate = DateTime.Now.AddDays(1);
                var id = toDo.Id;

                toDos.StoreToDo(toDo);
                // The first record gets Android id 1: the notification service gives a record that
                // has none the last id plus one, and none are stored yet.
                var record = Assert.Single(records.GetScheduledNotifications());
                Assert.Equal("Erinnerung: Klausur", record.Title);
                Assert.Equal(toDo.ReminderScheduledNotificationId, record.Id);
                Assert.Equal(1, record.AndroidNotificationId);

                // Storing again with the reminder unchanged keeps the one record and its id.
                toDos.StoreToDo(toDo);
                Assert.Equal(record.Id, Assert.Single(records.GetScheduledNotifications()).Id);

                toDo.IsDone = true;
                // A done to-do loses its record and its reference to it but keeps its own id.
                toDos.StoreToDo(toDo);
                Assert.Empty(records.GetScheduledNotifications());
                Assert.Null(toDo.ReminderScheduledNotificationId);
                Assert.Equal(id, toDo.Id);
            }
        }

        [Fact]
        public void APastReminderIsScheduledOnlyWhenItRepeats()
        {
            using (var run = new AppRun())
            {
                var toDos = run.Resolve<IToDoService>();
                var once = toDos.CreateToDo();
                once.ReminderEnabled = true;
                once.ReminderDate = DateTime.Now.AddDays(-1);
                // A one-off reminder in the past gets no record.
                toDos.StoreToDo(once);
                Assert.Null(once.ReminderScheduledNotificationId);

                var daily = toDos.CreateToDo();
                daily.ReminderEnabled = true;
                daily.ReminderDate = DateTime.Now.AddDays(-1);
                daily.ReminderRepeatInterval = ScheduledNotification.RepeatIntervalEnum.Daily;
                toDos.StoreToDo(daily);
                var record = Assert.Single(run.Resolve<IScheduledNotificationDatabaseService>().GetScheduledNotifications());
                Assert.Equal(ScheduledNotification.RepeatIntervalEnum.Daily, record.RepeatInterval);
                // An empty title becomes "(kein Titel)" after the "Erinnerung: " prefix.
                Assert.Equal("Erinnerung: (kein Titel)", record.Title);

                // Restarting publishes the stored records again, so the daily one is printed as
                // rescheduled with id 1.
                run.Start();
                Assert.Contains("Benachrichtigung erneut geplant #1: Erinnerung: (kein Titel)", run.Output.ToString());
            }
        }
    }
}
