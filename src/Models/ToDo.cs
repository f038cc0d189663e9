using System;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.Models
{
    public sealed class ToDo : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// MinValue marks "no date set", and FaelligkeitsdatumAvailable tests against it, so any
        /// real date must differ from it.
        /// </summary>
        private DateTime _faelligkeitsdatum = DateTime.MinValue;
        private string _id;
        private DateTime _reminderDate = DateTime.MinValue;
        private ScheduledNotification.RepeatIntervalEnum _reminderRepeatInterval;
        private string _title;
        private string _note;
        private bool _isDone;
        private bool _reminderEnabled;
        private string _reminderScheduledNotificationId;

        [PrimaryKey]
        public string Id
        {
            // A new GUID is created on first read when none was set, so an item has its key as
            // soon as it is stored or compared. The public setter lets a loaded row keep its
            // stored key.
            get { return _id ?? (_id = Guid.NewGuid().ToString("D")); }
            set { _id = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [Ignore]
        public string NonNullTitle
        {
            get
            {
                if (string.IsNullOrEmpty(Title))
                {
                    return "(kein Titel)";
                }
                return Title;
            }
        }

        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        public bool IsDone
        {
            get { return _isDone; }
            set { _isDone = value; }
        }

        public DateTime Faelligkeitsdatum
        {
            get { return _faelligkeitsdatum; }
            set
            {
                _faelligkeitsdatum = value;
                RaisePropertyChanged(() => Faelligkeitsdatum);
            }
        }

        [Ignore]
        public bool FaelligkeitsdatumAvailable
        {
            get { return Faelligkeitsdatum != DateTime.MinValue; }
        }

        public bool ReminderEnabled
        {
            get { return _reminderEnabled; }
            set { _reminderEnabled = value; }
        }

        public DateTime ReminderDate
        {
            get { return _reminderDate; }
            set
            {
                _reminderDate = value;
                RaisePropertyChanged(() => ReminderDate);
            }
        }

        public string ReminderScheduledNotificationId
        {
            get { return _reminderScheduledNotificationId; }
            set { _reminderScheduledNotificationId = value; }
        }

        public ScheduledNotification.RepeatIntervalEnum ReminderRepeatInterval
        {
            get { return _reminderRepeatInterval; }
            set
            {
                _reminderRepeatInterval = value;
                // The three Is* flags are derived from the interval, so their change events are
                // raised here too. Without them, bound controls would keep showing the old choice.
                RaisePropertyChanged(() => ReminderRepeatInterval);
                RaisePropertyChanged(() => ReminderRepeatIntervalIsNone);
                RaisePropertyChanged(() => ReminderRepeatIntervalIsDaily);
                RaisePropertyChanged(() => ReminderRepeatIntervalIsWeekly);
            }
        }

        [Ignore]
        public bool ReminderRepeatIntervalIsNone
        {
            get { return ReminderRepeatInterval == ScheduledNotification.RepeatIntervalEnum.None; }
        }

        [Ignore]
        public bool ReminderRepeatIntervalIsDaily
        {
            get { return ReminderRepeatInterval == ScheduledNotification.RepeatIntervalEnum.Daily; }
        }

        [Ignore]
        public bool ReminderRepeatIntervalIsWeekly
        {
            get { return ReminderRepeatInterval == ScheduledNotification.RepeatIntervalEnum.Weekly; }
        }
    }
}
