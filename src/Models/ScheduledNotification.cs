using System;

namespace Semesterplaner.Core.Models
{
    /// <summary>
    /// Android scheduled notification information
    /// </summary>
    public sealed class ScheduledNotification
    {
        private String _id;

        [Cirrious.MvvmCross.Community.Plugins.Sqlite.PrimaryKeyAttribute]
        public String Id
        {
            get
            {
                // A new key is created on first read; the public setter allows a stored row's Id
                // to be put back.
                if (_id == null) _id = Guid.NewGuid().ToString("D");
                return _id;
            }
            set { _id = value; }
        }

        /// <summary>
        /// Notification id used to generate the PendingIntent
        /// </summary>
        public int AndroidNotificationId { get; set; }

        /// <summary>
        /// Notification title
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Notification message
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// Next notification fire date and time
        /// </summary>
        public DateTime DateTimeToFire { get; set; }

        /// <summary>
        /// Repeating interval type
        /// </summary>
        public RepeatIntervalEnum RepeatInterval { get; set; }

        [Cirrious.MvvmCross.Community.Plugins.Sqlite.IgnoreAttribute]
        public long RepeatIntervalInMilliseconds
        {
            // Each enum value is its interval in milliseconds, so the cast gives the value
            // directly; this column is not stored.
            get { return (long)RepeatInterval; }
        }

        /// <summary>
        /// Notification repeating interval types
        /// </summary>
        public enum RepeatIntervalEnum : long
        {
            None = 0L,
            /// <summary>
            /// 1000 × 60 × 60 × 24 = 86,400,000 ms in one day; Weekly is 604,800,000.
            /// </summary>
            Daily = 1000L * 60L * 60L * 24L,
            Weekly = Daily * 7L
        }
    }
}
