/*
 * Declares operations to add a scheduled notification, cancel one by its string id, and publish
 * all scheduled notifications at once.
 */
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services 
{
    /// <summary>
    /// Interface of the ScheduledNotificationService
    /// </summary>
    public interface IScheduledNotificationService
    {
        void AddScheduledNotification(ScheduledNotification scheduledNotification);
        void CancelScheduledNotificationById(string scheduledNotificationId);
        void PublishAllScheduledNotifications();
    }
}
