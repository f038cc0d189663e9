using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services
{
    public sealed class ToDoService : IToDoService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IScheduledNotificationService _scheduledNotificationService;
        private readonly IDatabaseService _databaseService;
        private readonly IScheduledNotificationDatabaseService _notificationDatabaseService;

        public ToDoService(IMvxMessenger messenger,
            IScheduledNotificationService scheduledNotificationService,
            IScheduledNotificationDatabaseService scheduledNotificationDatabaseService,
            IDatabaseService databaseService)
        {
            _messenger = messenger;
            _scheduledNotificationService = scheduledNotificationService;
            _databaseService = databaseService;
            _notificationDatabaseService = scheduledNotificationDatabaseService;
        }

        public ToDo CreateToDo()
        {
            return new ToDo();
        }

        public IList<ToDo> GetToDoList()
        {
            _databaseService.Connection.CreateTable<ToDo>();
            return _databaseService.Connection.Table<ToDo>().ToList();
        }

        public IList<ToDo> GetDoneToDoList()
        {
            // Filtering happens in memory after every row has been loaded.
            return GetToDoList().Where(todo => todo.IsDone).ToList();
        }

        public IList<ToDo> GetUnDoneToDoList()
        {
            return GetToDoList().Where(todo => !todo.IsDone).ToList();
        }

        public void StoreToDo(ToDo todo)
        {
            ScheduledNotification currentNotification = null;
            if (todo.ReminderScheduledNotificationId != null)
            {
                currentNotification = _notificationDatabaseService.GetScheduledNotificationById(todo.ReminderScheduledNotificationId);
                // The old notification is cancelled even when the item gets a reminder again
                // below, so a changed date or interval never leaves the previous schedule active.
                _scheduledNotificationService.CancelScheduledNotificationById(todo.ReminderScheduledNotificationId);
            }

            if (ShouldRemindToDo(todo))
            {
                // Reuses the stored notification record when one was found, instead of creating
                // another.
                var notification = currentNotification ?? new ScheduledNotification();

                notification.Title = "Erinnerung: " + todo.NonNullTitle;
                notification.DateTimeToFire = todo.ReminderDate;
                notification.RepeatInterval = todo.ReminderRepeatInterval;

                _scheduledNotificationService.AddScheduledNotification(notification);
                // The id read after AddScheduledNotification is stored on the item so that a later
                // save or removal can cancel this notification.
                todo.ReminderScheduledNotificationId = notification.Id;
            }
            else
            {
                todo.ReminderScheduledNotificationId = null;
            }

            // Delete followed by Insert acts as an upsert by primary key, for new and existing
            // items alike.
            _databaseService.Connection.Delete<ToDo>(todo.Id);
            _databaseService.Connection.Insert(todo);

            _messenger.Publish(new ToDoListChangedMessage(this, todo));
        }

        public bool ShouldRemindToDo(ToDo todo)
        {
            // A past reminder date still counts when the reminder repeats. For example, a
            // ReminderDate of yesterday passes with Daily and fails with None.
            return todo.ReminderEnabled && !todo.IsDone &&
                   (todo.ReminderDate > DateTime.Now || !todo.ReminderRepeatIntervalIsNone);
        }

        public ToDo GetToDoForId(string findTodoId)
        {
            // First throws InvalidOperationException when no item has the given id.
            return GetToDoList().First(todo => todo.Id == findTodoId);
        }

        public void RemoveToDo(ToDo todo)
        {
            if (todo.ReminderScheduledNotificationId != null)
            {
                _scheduledNotificationService.CancelScheduledNotificationById(todo.ReminderScheduledNotificationId);
            }

            _databaseService.Connection.Delete<ToDo>(todo.Id);
            _messenger.Publish(new ToDoListChangedMessage(this, todo));
        }
    }
}
