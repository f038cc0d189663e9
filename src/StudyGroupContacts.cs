/*
 * Keeps an in-memory list of one study group's contacts, loaded lazily from the study group
 * service on first access. Adds and removes change only this list. ViewModels wraps each contact
 * and sorts the wrappers by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.ViewModels;

namespace Semesterplaner.Core
{
    public sealed class StudyGroupContacts
    {
        private readonly String _studyGroupId;
        private readonly IStudyGroupService _studyGroupService;

        private IList<Contact> _contacts;


        public StudyGroupContacts(StudyGroup studyGroup)
        {
            _studyGroupId = studyGroup.Id;
            _studyGroupService = Cirrious.CrossCore.Mvx.Resolve<IStudyGroupService>();
        }


        public IList<ContactViewModel> ViewModels 
        {
            get { return Contacts.Select(contact => new ContactViewModel(contact)).OrderBy(viewModel => viewModel.DisplayName).ToList(); }
        }

        public IList<Contact> Contacts
        {
            get { return _contacts ?? LoadContacts(); }
        }


        public void AddContact(Contact contact)
        {
            if (contact != null) Contacts.Add(contact);
        }

        public void RemoveContact(Contact contact)
        {
            if (contact != null) RemoveContact(contact.Id);
        }

        public void RemoveContact(String contactId)
        {
            // Matching is ordinal on Id. SingleOrDefault stays valid because loading keeps at most
            // one contact per id.
            var contact = Contacts.SingleOrDefault(item => contactId.Equals(item.Id, StringComparison.Ordinal));
            if (contact != null) _contacts.Remove(contact);
        }

        private IList<Contact> LoadContacts()
        {
            // _contacts is assigned before the loop, so the Contacts calls inside RemoveContact
            // return this list instead of loading again.
            _contacts = new List<Contact>();

            foreach (var contact in _studyGroupService.GetStudyGroupContacts(_studyGroupId))
            {
                // Removing before adding collapses duplicate ids from the service. The last
                // occurrence wins and goes to the end of the list.
                RemoveContact(contact);
                AddContact(contact);
            }

            return _contacts;
        }
    }
}
