/*
 * Edits a to-do on a private copy made in Init, so changes reach storage only through the service
 * when the save command runs. The due date and the reminder each have an on/off switch, a picker
 * DateTime and a separate time text. The switches seed or clear the stored DateTime and reset both
 * cached views. Saving rebuilds each DateTime from its date part plus the parsed time text. The
 * title and note setters enforce length limits before writing to the copy.
 */
using System;
using System.Windows.Input;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;

using Semesterplaner.Core.Services;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class ToDoEditViewModel : ClosableViewModel
    {
        private readonly IToDoService _todoService;
        /// <summary>
        /// The working copy built by Init. Every property reads and writes it, so none of them work
        /// before Init.
        /// </summary>
        private ToDo _editableToDo;

        /// <summary>
        /// Cached time text for each date. Null means not yet formatted, and the getter then
        /// rebuilds it from the stored DateTime.
        /// </summary>
        string _faelligkeitsdatumAsTimeString;
        string _reminderDateAsTimeString;
        /// <summary>
        /// Cached picker values. DateTime.MinValue means not yet derived, and the getter then
        /// computes the date plus two hours.
        /// </summary>
        DateTime _faelligkeitsdatumToUse = DateTime.MinValue;
        DateTime _reminderDateToUse = DateTime.MinValue;

        public ToDoEditViewModel(IToDoService todoService)
        {
            _todoService = todoService;
        }

        public ToDo ToDo
        {
            get { return _editableToDo; }
        }

        public string Title
        {
            get { return ToDo.Title; }
            set
            {
                if (StringUtils.IsNullOrLimited(value, 24))
                {
                    // Rejected text is not stored, but the notice still fires so the view reverts
                    // to the kept title. Note works the same way with a limit of 200.
                    ToDo.Title = value;
                }
                RaisePropertyChanged(() => Title);
            }
        }

        public string Note
        {
            get { return ToDo.Note; }
            set
            {
                if (StringUtils.IsNullOrLimited(value, 200))
                {
                    ToDo.Note = value;
                }
                RaisePropertyChanged(() => Note);
            }
        }

        #region datetime & reminder fields

        public bool FaelligkeitsdatumAvailable
        {
            get { return ToDo.FaelligkeitsdatumAvailable; }
            set
            {
                if (value)
                {
                    // Switching on keeps an existing date and seeds only an unset one with today
                    // at the next full hour. Example: at 14:35 the hour is 14, so adding 15 hours
                    // gives 15:00 today; at 23:10, adding 24 hours gives midnight of the next day.
                    if (ToDo.Faelligkeitsdatum == DateTime.MinValue)
                    {
                        ToDo.Faelligkeitsdatum = DateTime.Today;
                        // set the time further in the future
                        ToDo.Faelligkeitsdatum = ToDo.Faelligkeitsdatum.AddHours(DateTime.Now.Hour + 1);
                    }
                }
                else
                {
                    // MinValue marks "no due date", the same value the enabling branch tests for.
                    ToDo.Faelligkeitsdatum = DateTime.MinValue;
                }
                RaisePropertyChanged(() => FaelligkeitsdatumAvailable);
                // Clearing both caches makes the following notices rebuild the time text and the
                // picker value from the date just set or cleared.
                _faelligkeitsdatumAsTimeString = null;
                RaisePropertyChanged(() => FaelligkeitsdatumAsTimeString);
                _faelligkeitsdatumToUse = DateTime.MinValue;
                RaisePropertyChanged(() => FaelligkeitsdatumToUse);
            }
        }

        public DateTime FaelligkeitsdatumToUse
        {
            get
            {
                if (_faelligkeitsdatumToUse == DateTime.MinValue)
                {
                    // Only the date part is kept, plus two hours. Example: a due date at 15:00
                    // yields 02:00 of that day. An unset date yields MinValue plus two hours,
                    // which is no longer the marker, so it stays cached.
                    _faelligkeitsdatumToUse = ToDo.Faelligkeitsdatum.Date.AddHours(2);
                }
                return _faelligkeitsdatumToUse;
            }
            set
            {
                _faelligkeitsdatumToUse = value;
                // The picker's full value, including its time part, replaces the due date. Saving
                // later swaps that time part for the parsed time text.
                ToDo.Faelligkeitsdatum = _faelligkeitsdatumToUse;
                RaisePropertyChanged(() => FaelligkeitsdatumToUse);
            }
        }

        public string FaelligkeitsdatumAsTimeString
        {
            get
            {
                // Formatted once with TimeUtils.DateTimeToHHMM and kept. Changing the date picker
                // does not refresh it; only toggling availability does.
                if (_faelligkeitsdatumAsTimeString == null)
                {
                    _faelligkeitsdatumAsTimeString = TimeUtils.DateTimeToHHMM(ToDo.Faelligkeitsdatum);
                }
                return _faelligkeitsdatumAsTimeString;
            }
            set
            {
                _faelligkeitsdatumAsTimeString = value;
                RaisePropertyChanged(() => FaelligkeitsdatumAsTimeString);
            }
        }

        public bool ReminderEnabled
        {
            get { return ToDo.ReminderEnabled; }
            set
            {
                ToDo.ReminderEnabled = value; // has to set first
                if (value)
                {
                    // Same next-full-hour seeding as the due date, applied only when no reminder
                    // date is set.
                    if (ToDo.ReminderDate == DateTime.MinValue)
                    {
                        ToDo.ReminderDate = DateTime.Today;
                        // set the time further in the future
                        ToDo.ReminderDate = ToDo.ReminderDate.AddHours(DateTime.Now.Hour + 1);
                    }
                }
                else
                {
                    ToDo.ReminderDate = DateTime.MinValue;
                    // Switching off also resets the repeat interval to None, so re-enabling later
                    // starts without repetition.
                    ToDo.ReminderRepeatInterval = ScheduledNotification.RepeatIntervalEnum.None;
                }
                RaisePropertyChanged(() => ReminderEnabled);
                _reminderDateAsTimeString = null;
                RaisePropertyChanged(() => ReminderDateAsTimeString);
                _reminderDateToUse = DateTime.MinValue;
                RaisePropertyChanged(() => ReminderDateToUse);
            }
        }

        public DateTime ReminderDateToUse
        {
            get
            {
                if (_reminderDateToUse == DateTime.MinValue)
                {
                    // Same date-plus-two-hours default as FaelligkeitsdatumToUse, based on the
                    // reminder date.
                    _reminderDateToUse = ToDo.ReminderDate.Date.AddHours(2);
                }
                return _reminderDateToUse;
            }
            set
            {
                _reminderDateToUse = value;
                ToDo.ReminderDate = _reminderDateToUse;
                RaisePropertyChanged(() => ReminderDateToUse);
            }
        }

        public string ReminderDateAsTimeString
        {
            get
            {
                if (_reminderDateAsTimeString == null)
                {
                    _reminderDateAsTimeString = TimeUtils.DateTimeToHHMM(ToDo.ReminderDate);
                }
                return _reminderDateAsTimeString;
            }
            set
            {
                _reminderDateAsTimeString = value;
                RaisePropertyChanged(() => ReminderDateAsTimeString);
            }
        }

        #endregion

        public ICommand CancelAndCloseCommand
        {
            get { return CloseCommand; }
        }

        public ICommand SaveAndCloseCommand
        {
            get
            {
                // Each date part is rebuilt through the ticks constructor, which gives
                // DateTimeKind.Unspecified, and the time parsed by TimeUtils.HHMMToTimeSpan from
                // the cached text is added. Example: a day picked as 02:00 with the text for 09:30
                // becomes that day at 09:30.
                return new MvxCommand(() =>
                {
                    // datetime has to be merged
                    ToDo.Faelligkeitsdatum = new DateTime(ToDo.Faelligkeitsdatum.Date.Ticks)
                        .Add(TimeUtils.HHMMToTimeSpan(FaelligkeitsdatumAsTimeString));
                    // The reminder is merged the same way whether or not it is enabled.
                    ToDo.ReminderDate = new DateTime(ToDo.ReminderDate.Date.Ticks)
                            .Add(TimeUtils.HHMMToTimeSpan(ReminderDateAsTimeString));
                    _todoService.StoreToDo(ToDo);

                    Close();
                });
            }
        }

        public ICommand DeleteAndCloseCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Removal passes the working copy, not the object given to Init; the two share
                    // the same Id.
                    _todoService.RemoveToDo(_editableToDo);
                    Close();
                });
            }
        }

        public ICommand SelectReminderRepeatIntervalCommand
        {
            get
            {
                return new MvxCommand<string>(repeatIntervalString =>
                {
                    try
                    {
                        // Parsing ignores case, so "none" selects None. An unknown or null name
                        // throws, and the interval stays unchanged.
                        _editableToDo.ReminderRepeatInterval = (ScheduledNotification.RepeatIntervalEnum)Enum.Parse(typeof(ScheduledNotification.RepeatIntervalEnum), repeatIntervalString, true);
                    }
                    catch (Exception exc)
                    {
                        // Only the exception message is traced; the command gives the user no
                        // other feedback.
                        Mvx.Trace(exc.Message);
                    }
                });
            }
        }

        public void Init(ToDo todo)
        {
            _editableToDo = new ToDo
            {
                Id = todo.Id,
                Title = todo.Title,
                Note = todo.Note,
                Faelligkeitsdatum = todo.Faelligkeitsdatum,
                ReminderEnabled = todo.ReminderEnabled,
                ReminderDate = todo.ReminderDate,
                ReminderRepeatInterval = todo.ReminderRepeatInterval,
                ReminderScheduledNotificationId = todo.ReminderScheduledNotificationId
            };
        }
    }
}
