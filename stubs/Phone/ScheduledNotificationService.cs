// Stand-in for the phone's alarm and notification service (IScheduledNotificationService; on Android the alarm
// manager posting notifications): it keeps the records through the core's IScheduledNotificationDatabaseService
// and prints what it schedules or cancels instead of ringing.
using System.IO;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Phone
{
    /// <summary>
    /// Gives a record without an Android id the database's LastAndroidNotificationId plus one,
    /// stores it and prints a line; cancelling deletes the record, and publishing only reprints the
    /// stored records.
    /// </summary>
    public sealed class ScheduledNotificationService : IScheduledNotificationService
    {
        private readonly IScheduledNotificationDatabaseService _database;
        private readonly TextWriter _output;

        public ScheduledNotificationService(IScheduledNotificationDatabaseService database, TextWriter output)
        {
            _database = database;
            _output = output;
        }

        public void AddScheduledNotification(ScheduledNotification scheduledNotification)
        {
            if (scheduledNotification.AndroidNotificationId == 0)
            {
                scheduledNotification.AndroidNotificationId = _database.LastAndroidNotificationId() + 1;
            }
            _database.StoreScheduledNotification(scheduledNotification);
            Print("geplant", scheduledNotification);
        }

        public void CancelScheduledNotificationById(string scheduledNotificationId)
        {
            var scheduledNotification = _database.GetScheduledNotificationById(scheduledNotificationId);
            _database.DeleteScheduledNotificationById(scheduledNotificationId);
            if (scheduledNotification != null) Print("abgebrochen", scheduledNotification);
        }

        public void PublishAllScheduledNotifications()
        {
            foreach (var scheduledNotification in _database.GetScheduledNotifications())
            {
                Print("erneut geplant", scheduledNotification);
            }
        }

        private void Print(string what, ScheduledNotification notification)
        {
            _output.WriteLine("Benachrichtigung {0} #{1}: {2} am {3:dd.MM.yyyy HH:mm}, Wiederholung: {4}",
                what, notification.AndroidNotificationId, notification.Title, notification.DateTimeToFire, notification.RepeatInterval);
        }
    }
}
