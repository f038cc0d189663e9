/*
 * Presents one to-do item: its due date text, a highlight colour chosen from how close that date
 * is, and commands to delete or store it. Setting IsDone writes the flag to the model and stores
 * it at once.
 */
using System;
using System.Windows.Input;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core.ViewModels
{
    public class ToDoViewModel : ClosableViewModel
    {
        /// <summary>
        /// Colours are built by shifting three byte components into one integer, with 255 passed as
        /// the second argument.
        /// </summary>
        public static MvxColor FAELLIGKEITSDATUM_EXPIRES_TODAY_COLOR = new MvxColor(242 << 16 | (103 << 8 | 89), 255);
        public static MvxColor FAELLIGKEITSDATUM_EXPIRES_IN_FEW_DAYS_COLOR = new MvxColor(247 << 16 | (171 << 8 | 99), 255);

        private readonly IToDoService _todoService;
        private readonly ToDo _todo;


        public ToDoViewModel(IToDoService todoService, ToDo todo)
        {
            _todoService = todoService;
            _todo = todo;
        }


        public ToDo ToDo
        {
            get { return _todo; }
        }

        public Boolean FaelligkeitsdatumAvailable
        {
            // A zero-tick date, the DateTime default, means no due date is set.
            get { return _todo.Faelligkeitsdatum.Ticks > 0; }
        }

        public string FaelligkeitsdatumDisplay
        {
            get
            {
                return FaelligkeitsdatumAvailable ? String.Format("Fälligkeitsdatum: {0:dd. MMM HH:mm}", _todo.Faelligkeitsdatum) : null;
                
            }
        }

        public MvxColor FaelligkeitsdatumColor
        {
            get
            {
                if (FaelligkeitsdatumAvailable)
                {
                    // With today at midnight, a due date of today 15:00 minus one day falls before
                    // today and gets the first colour. A date in three days gets the second
                    // colour; ten days away gets the default.
                    if (_todo.Faelligkeitsdatum.AddDays(-1).CompareTo(DateTime.Today) < 0) return FAELLIGKEITSDATUM_EXPIRES_TODAY_COLOR;
                    if (_todo.Faelligkeitsdatum.AddDays(-7).CompareTo(DateTime.Today) < 0) return FAELLIGKEITSDATUM_EXPIRES_IN_FEW_DAYS_COLOR;
                }
                return new MvxColor(0, 255);
            }
        }


        public ICommand DeleteCommand
        {
            get { return new MvxCommand(() =>
                    {
                        _todoService.RemoveToDo(_todo);
                    }); }
        }

        public ICommand ToDoCheckedCommand
        {
            get { return new MvxCommand(() =>
            {
                _todoService.StoreToDo(_todo);
            }); }
        }

        public Boolean IsDone
        {
            get { return _todo.IsDone; }
            set
            {
                _todo.IsDone = value;
                // Runs the store command right away, so ticking the box saves without a separate
                // step.
                ToDoCheckedCommand.Execute(null);
            }
        }
    }
}
