/*
 * Declares persistence for scheduled notifications: lookup by string id, listing, storing,
 * deleting by id, and reading the last Android notification id.
 */
using Semesterplaner.Core.Models;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services {

    /// <summary>
    /// Interface of the ScheduledNotificationDatabaseService
    /// </summary>
    public interface IScheduledNotificationDatabaseService {
        ScheduledNotification GetScheduledNotificationById(string id);
        IList<ScheduledNotification> GetScheduledNotifications();
        void StoreScheduledNotification(ScheduledNotification scheduledNotification);
        void DeleteScheduledNotificationById(string id);
        /// <summary>
        /// Returns an int, unlike the string ids the other members take.
        /// </summary>
        int LastAndroidNotificationId();
    }
}
