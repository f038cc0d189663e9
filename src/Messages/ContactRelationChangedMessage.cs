/*
 * A messenger payload that names one contact by id and says whether it is being added to or
 * removed from the study group being edited.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class ContactRelationChangedMessage : MvxMessage
    {
        public ContactRelationChangedMessage(object sender, string contactId, ContactOperation operation)
            : base(sender)
        {
            ContactId = contactId;
            Operation = operation;
        }

        public string ContactId { get; private set; }

        public ContactOperation Operation { get; private set; }
    }
}
