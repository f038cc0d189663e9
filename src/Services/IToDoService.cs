/*
 * Declares to-do operations: lookup by id, the full list, separate done and undone lists,
 * creation, storing and removal.
 */
using Semesterplaner.Core.Models;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services
{
    /// <summary>
    /// Interface of the ToDoService
    /// </summary>
    public interface IToDoService
    {
        ToDo GetToDoForId(string findTodoId);
        IList<ToDo> GetToDoList();
        IList<ToDo> GetUnDoneToDoList();
        IList<ToDo> GetDoneToDoList();
        ToDo CreateToDo();
        void StoreToDo(ToDo todo);
        void RemoveToDo(ToDo todo);
    }
}
