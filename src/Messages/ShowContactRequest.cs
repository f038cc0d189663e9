/*
 * A request to display one contact that carries only its id. The study group editor publishes it
 * after checking that the contact still exists.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class ShowContactRequest : MvxMessage
    {
        public ShowContactRequest(object sender, string contactId)
            : base(sender)
        {
            ContactId = contactId;
        }

        public string ContactId { get; private set; }
    }
}
