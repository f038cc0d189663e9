/*
 * Stores scheduled notification records in SQLite. The table is created once in the constructor,
 * so every later query can assume it exists. Records are read whole, looked up by id, upserted by
 * delete-then-insert and deleted by id. The largest Android notification id in use can also be
 * queried.
 */
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services
{
    public class ScheduledNotificationDatabaseService : IScheduledNotificationDatabaseService
    {
        private readonly IDatabaseService _databaseService;

        public ScheduledNotificationDatabaseService(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            _databaseService.Connection.CreateTable<ScheduledNotification>();
        }

        public IList<ScheduledNotification> GetScheduledNotifications()
        {
            return _databaseService.Connection.Table<ScheduledNotification>().ToList();
        }

        public ScheduledNotification GetScheduledNotificationById(string id)
        {
            var queryResults = _databaseService.Connection.Table<ScheduledNotification>().Where(scheduledNotification => scheduledNotification.Id == id);
            // Returns null when no row has this id; otherwise returns the first match.
            return queryResults.Count() > 0 ? queryResults.First() : null;
        }

        public void StoreScheduledNotification(ScheduledNotification scheduledNotification)
        {
            // Removes any row with this id before inserting, so storing twice keeps a single row.
            _databaseService.Connection.Delete<ScheduledNotification>(scheduledNotification.Id); // Replace doesn't work!
            _databaseService.Connection.Insert(scheduledNotification);
        }

        public void DeleteScheduledNotificationById(string id)
        {
            _databaseService.Connection.Delete<ScheduledNotification>(id);
        }

        public int LastAndroidNotificationId()
        {
            // This is the largest AndroidNotificationId stored, not the most recently inserted
            // one. It is 0 when the table is empty, e.g. rows with 3 and 7 give 7.
            var lastInsertedNotification = _databaseService.Connection.Table<ScheduledNotification>().OrderByDescending(i => i.AndroidNotificationId).FirstOrDefault();
            return lastInsertedNotification != null ? lastInsertedNotification.AndroidNotificationId : 0;
        }
    }
}
