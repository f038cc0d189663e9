/*
 * A read-only view model that exposes one Contact's id and display name for list binding. Its
 * command asks the surrounding editor to drop this contact by publishing a removal message,
 * without touching any list itself.
 */
using System.Windows.Input;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class ContactViewModel : MvxViewModel
    {
        private readonly Contact _contact;

        public ContactViewModel(Contact contact)
        {
            _contact = contact;
        }

        public string Id
        {
            get { return _contact.Id; }
        }

        public string DisplayName
        {
            get { return _contact.DisplayName; }
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        public ICommand RemoveContactCommand
        {
            // A new command object is built on every read of this property.
            get { return new MvxCommand(SendRemoveMessage); }
        }

        private void SendRemoveMessage()
        {
            // EditStudyGroupViewModel handles this message by removing the id from its working
            // list and refreshing GroupContacts.
            var messenger = Mvx.Resolve<IMvxMessenger>();
            messenger.Publish(new ContactRelationChangedMessage(this, _contact.Id, ContactOperation.Remove));
        }
    }
}
