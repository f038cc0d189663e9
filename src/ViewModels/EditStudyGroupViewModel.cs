/*
 * Drives the study group editor. Init splits the incoming group into an editable copy of its title
 * and description plus a working contact list. Nothing reaches the database until the save command
 * passes both to the study group service. Contact additions and removals arrive as
 * ContactRelationChangedMessage, and each is followed by a GroupContacts change notice. Adding is
 * capped, and showing a contact first checks that it still exists.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class EditStudyGroupViewModel : ClosableViewModel
    {
        /// <summary>
        /// The member cap checked before a pick is requested. The int count is compared against
        /// this uint after both widen to long.
        /// </summary>
        private const uint MAX_CONTACTS = 30;

        private readonly IStudyGroupService _studyGroupService;
        private readonly IContactsService _contactsService;
        private readonly IMvxMessenger _messenger;

        private EditableStudyGroupViewModel _group;
        private StudyGroupContacts _contacts;

        public EditStudyGroupViewModel(
            IStudyGroupService studyGroupService, IContactsService contactsService, 
            IMvxMessenger messenger)
        {
            _studyGroupService = studyGroupService;
            _contactsService = contactsService;
            _messenger = messenger;
            // The handler is registered before Init creates _contacts, so Init must run before any
            // ContactRelationChangedMessage is handled; otherwise the list is still null.
            RegisterMessages();
        }

        public EditableStudyGroupViewModel EditingGroup
        {
            get { return _group; }
        }

        public IList<ContactViewModel> GroupContacts
        {
            get { return _contacts.ViewModels; }
        }

        public ICommand AddContactCommand
        {
            get { return new MvxCommand(AddContact); }
        }

        public ICommand ShowContactCommand
        {
            get { return new MvxCommand<ContactViewModel>(ShowContact); }
        }

        public ICommand CancelAndCloseCommand
        {
            get { return CloseCommand; }
        }

        public ICommand SaveAndCloseCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // GetEditedStudyGroup reloads the stored row, or makes a new one, carrying the
                    // edited title and description. The service then replaces all membership rows
                    // with the current list.
                    _studyGroupService.StoreStudyGroup(_group.GetEditedStudyGroup(), _contacts.Contacts);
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
                    // Deletion uses the same freshly built group object, so only its Id matters
                    // here. The service also removes the group's membership rows.
                    _studyGroupService.DeleteStudyGroup(_group.GetEditedStudyGroup());
                    Close();
                });
            }
        }

        /// <summary>
        /// The editable copy only reads studyGroup, so cancelling leaves the passed object
        /// unchanged.
        /// </summary>
        public void Init(StudyGroup studyGroup)
        {
            _group = new EditableStudyGroupViewModel(studyGroup);
            _contacts = new StudyGroupContacts(studyGroup);
        }

        private void RegisterMessages()
        {
            RegisterMessage<ContactRelationChangedMessage>(OnContactRelationChanged);
        }

        private void OnContactRelationChanged(ContactRelationChangedMessage message)
        {
            // The removal runs for both operations. A Remove just drops the id, and an Add
            // replaces any existing entry for that id with a freshly loaded Contact.
            _contacts.RemoveContact(message.ContactId);
            if (message.Operation == ContactOperation.Add)
            {
                _contacts.AddContact(_contactsService.GetContact(message.ContactId));
            }
            RaisePropertyChanged(() => GroupContacts);
        }

        private void AddContact()
        {
            // Example: with 29 members a pick request goes out; at 30 the limit alert is shown
            // instead.
            if (_contacts.Contacts.Count < MAX_CONTACTS)
            {
                _messenger.Publish(PickContactRequest.Message);
            }
            else
            {
                UserInteractionUtils.LimitReachedAlert();
            }
        }

        private void ShowContact(ContactViewModel contact)
        {
            // A contact the service no longer returns is dropped from the working list instead of
            // shown. The stored relation changes only if the group is then saved.
            if (_contactsService.GetContact(contact.Id) != null)
            {
                _messenger.Publish(new ShowContactRequest(this, contact.Id));
            }
            else
            {
                // stored contact no longer exists
                _contacts.RemoveContact(contact.Id);
                RaisePropertyChanged(() => GroupContacts);
            }
        }
    }
}
