/*
 * An immutable messenger request that carries the title and text of an alert to display. Both are
 * fixed at construction by private setters.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class ShowAlertRequest : MvxMessage
    {
        public ShowAlertRequest(object sender, string title, string message)
            : base(sender)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }
    }
}
