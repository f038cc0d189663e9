using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Messages
{
    /// <summary>
    /// Published with the to-do that changed, so subscribers can act on that item without reloading
    /// the list.
    /// </summary>
    public sealed class ToDoListChangedMessage : MvxMessage
    {
        public ToDoListChangedMessage(object sender, ToDo todo)
            : base(sender)
        {
            ToDo = todo;
        }

        public ToDo ToDo { get; private set; }
    }
}
