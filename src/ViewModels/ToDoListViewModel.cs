using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public class ToDoListViewModel : ClosableViewModel
    {
        #region constants

        /// <summary>
        /// Adding is allowed only below CUSTOMER_MAX_ENTRIES. Once SYSTEM_MAX_ENTRIES is reached,
        /// the user is also offered to delete done to-dos.
        /// </summary>
        private const int CUSTOMER_MAX_ENTRIES = 30;
        private const int SYSTEM_MAX_ENTRIES = 64;

        #endregion

        #region private fields

        private readonly IToDoService _todoService;

        private bool _showDoneToDoEntries;

        #endregion

        #region constructor

        public ToDoListViewModel(IToDoService todoService)
        {
            _todoService = todoService;
            this.RegisterMessage<ToDoListChangedMessage>(toDoListChangedMessage =>
                RaisePropertyChanged(() => ToDoViewModels));
        }

        #endregion

        #region public observable properties

        public IList<ToDoViewModel> ToDoViewModels
        {
            get
            {
                IList<ToDo> todoList = _todoService.GetUnDoneToDoList().OrderBy(todo => todo, new ToDoComparer()).ToList();
                IList<ToDoViewModel> retList = GetViewModelsForToDoList(todoList);

                if(ShowDoneToDoEntries)
                {
                    IList<ToDo> doneTodoList = _todoService.GetDoneToDoList().OrderBy(todo => todo, new ToDoComparer()).ToList();
                    IList<ToDoViewModel> doneViewModels = GetViewModelsForToDoList(doneTodoList);
                    foreach (ToDoViewModel viewModel in doneViewModels)
                    {
                        retList.Add(viewModel);
                    }

                }
                return retList; 
            }
        }

        public bool ShowDoneToDoEntries
        {
            get { return _showDoneToDoEntries; }
            set
            {
                _showDoneToDoEntries = value;
                RaisePropertyChanged(() => ToDoViewModels);
            }
        }
        #endregion

        #region public observable commands

        public ICommand NewEntryCommand
        {
            get
            {
                return new MvxCommand(AddToDo);
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return new MvxCommand<ToDoViewModel>(EditToDo);
            }
        }


        public ICommand DeleteCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Nothing is asked when no to-do is displayed. With done entries hidden, only
                    // undone ones count and get deleted.
                    if (ToDoViewModels.Count > 0)
                    {
                        UserInteractionUtils.YesNoChoice("Alle Einträge löschen", "Möchten Sie wirklich alle Einträge löschen?", DeleteCurrentDisplayedToDoEntries);
                    }
                });
            }
        }


        #endregion

        #region private Methoden

        private IList<ToDoViewModel> GetViewModelsForToDoList(IList<ToDo> todoList)
        {
            IList<ToDoViewModel> viewModels = new List<ToDoViewModel>(todoList.Count);
            foreach (ToDo todo in todoList)
            {
                viewModels.Add(new ToDoViewModel(_todoService, todo));
            }
            return viewModels;
        }

        private void DeleteCurrentDisplayedToDoEntries()
        {
            // Reads the list again on confirmation, so it removes whatever is displayed at that
            // moment.
            foreach (ToDoViewModel vm in ToDoViewModels)
            {
                _todoService.RemoveToDo(vm.ToDo);
            }
            ToDoViewModels.Clear();
            RaisePropertyChanged(() => ToDoViewModels);
        }

        /// <summary>
        /// Callback for the limit dialog in AddToDo; removes every done to-do, whether shown or
        /// not.
        /// </summary>
        private void DeleteDoneToDoEntries()
        {
            IList<ToDo> doneList = _todoService.GetDoneToDoList();
            foreach (ToDo todo in doneList)
            {
                _todoService.RemoveToDo(todo);
            }
            RaisePropertyChanged(() => ToDoViewModels);
        }

        private void AddToDo()
        {
            // The count covers all to-dos, done and undone. With 12, a new to-do is opened and
            // with 45, a limit alert appears. With 64 and three done, deleting the done ones is
            // offered; with 64 and none done, a limit alert appears.
            int toDoCount = _todoService.GetToDoList().Count;
            if (toDoCount < CUSTOMER_MAX_ENTRIES)
            {

               EditToDo(Mvx.Resolve<IToDoService>().CreateToDo());
            }
            else if (toDoCount >= SYSTEM_MAX_ENTRIES)
            {

                if (_todoService.GetDoneToDoList().Count > 0)
                {
                    UserInteractionUtils.YesNoChoice("Hinzufügen nicht möglich", "Sie haben die maximal mögliche Anzahl von Einträgen erreicht. Damit Sie weitere Einträge hinzufügen können, können Sie ereldigte To-dos löschen. Möchten Sie dies jetzt tun?", DeleteDoneToDoEntries);
                }
                else
                {
                    UserInteractionUtils.LimitReachedAlert();
                }
            }
            else
            {
                UserInteractionUtils.LimitReachedAlert();
            }
        }

        private void EditToDo(ToDoViewModel todoEntryViewModel)
        {
            EditToDo(todoEntryViewModel.ToDo);
        }

        private void EditToDo(ToDo todo)
        {
            ShowViewModel<ToDoEditViewModel>(todo);
        }

        #endregion

        #region inner classes
        /// <summary>
        /// Orders by Faelligkeitsdatum ascending, with to-dos lacking FaelligkeitsdatumAvailable
        /// after all dated ones. For example, a dated and an undated to-do give the dated one
        /// first. Equal dates and pairs without dates are ordered by Title with ordinal comparison,
        /// so "Zeta" sorts before "alpha".
        /// </summary>
        public class ToDoComparer : IComparer<ToDo>
        {
            public int Compare(ToDo todo1, ToDo todo2)
            {
                if (!todo1.FaelligkeitsdatumAvailable && !todo2.FaelligkeitsdatumAvailable)
                    return String.Compare(todo1.Title, todo2.Title, StringComparison.Ordinal);

                if (!todo1.FaelligkeitsdatumAvailable) return 1;
                if (!todo2.FaelligkeitsdatumAvailable) return -1;

                int result = todo1.Faelligkeitsdatum.CompareTo(todo2.Faelligkeitsdatum);

                if (result == 0)
                {
                    return String.Compare(todo1.Title, todo2.Title, StringComparison.Ordinal);
                }

                return result;
            }
        }

        #endregion
    }
}
