/*
 * Persists study groups and their member lists in SQLite through the shared connection, and
 * announces each write with StudyGroupsChangedMessage. Membership lives in a separate table of id
 * pairs. Writes replace a group's rows wholesale, deleting before inserting. Reads rebuild Contact
 * objects by looking up each stored id in the contacts service. On store, the group row is written
 * before its relations; on delete, the relations are removed before the group row.
 */
using System.Collections.Generic;
using System.Linq;

using Semesterplaner.Core.Models;

using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Messages;

namespace Semesterplaner.Core.Services
{
    public sealed class StudyGroupService : IStudyGroupService
    {
        private readonly IDatabaseService _databaseService;
        private readonly IContactsService _contactsService;
        private readonly IMvxMessenger _messenger;

        public StudyGroupService(IMvxMessenger messenger,
            IDatabaseService databaseService, IContactsService contactsService)
        {
            _messenger = messenger;
            _databaseService = databaseService;
            _contactsService = contactsService;
        }

        public StudyGroup CreateStudyGroup()
        {
            return new StudyGroup();
        }

        public StudyGroup GetStudyGroup(string id)
        {
            return _databaseService.Connection.Find<StudyGroup>(id);
        }

        public IList<StudyGroup> GetStudyGroups()
        {
            // Creating the table first lets the query run on a fresh database where no group has
            // been saved yet.
            _databaseService.Connection.CreateTable<StudyGroup>();
            return _databaseService.Connection.Table<StudyGroup>().ToList();
        }

        public IList<Contact> GetStudyGroupContacts(string studyGroupId)
        {
            _databaseService.Connection.CreateTable<StudyGroupContactRelation>();
            var contactRelations = GetStudyGroupContactsRelations(studyGroupId);
            // A contact that the contacts service no longer returns is left out of the result,
            // while its relation row stays stored.
            return contactRelations.Select(contactRelation => _contactsService.GetContact(contactRelation.ContactId))
                .Where(contact => contact != null).ToList();
        }

        public void StoreStudyGroup(StudyGroup studyGroup, IEnumerable<Contact> studyGroupContacts)
        {
            // Deleting by id before inserting acts as an upsert. For a new group the delete finds
            // nothing; an existing group is replaced by the edited values.
            _databaseService.Connection.Delete<StudyGroup>(studyGroup.Id);
            _databaseService.Connection.Insert(studyGroup);
            StoreStudyGroupContacts(studyGroup.Id, studyGroupContacts);
            _messenger.Publish(StudyGroupsChangedMessage.Message);
        }

        public void DeleteStudyGroup(string studyGroupId)
        {
            // Membership rows go first, then the group row, then a single change notice.
            DeleteStudyGroupContacts(studyGroupId);
            _databaseService.Connection.Delete<StudyGroup>(studyGroupId);
            _messenger.Publish(StudyGroupsChangedMessage.Message);
        }

        public void DeleteStudyGroup(StudyGroup studyGroup)
        {
            DeleteStudyGroup(studyGroup.Id);
        }

        public void DeleteAllStudyGroups()
        {
            // Empties both tables, relations before groups, and publishes one notice for the whole
            // wipe.
            _databaseService.Connection.DeleteAll<StudyGroupContactRelation>();
            _databaseService.Connection.DeleteAll<StudyGroup>();
            _messenger.Publish(StudyGroupsChangedMessage.Message);
        }

        private void StoreStudyGroupContacts(string studyGroupId, IEnumerable<Contact> studyGroupContacts)
        {
            // Replacing instead of merging makes the stored rows mirror the passed collection. An
            // empty collection leaves the group without members, and a contact listed twice gets
            // two rows.
            DeleteStudyGroupContacts(studyGroupId);
            _databaseService.Connection.InsertAll(studyGroupContacts.Select(contact => new StudyGroupContactRelation
            {
                StudyGroupId = studyGroupId,
                ContactId = contact.Id
            }));
        }

        private void DeleteStudyGroupContacts(string studyGroupId)
        {
            // A raw DELETE with the group id bound to the ? placeholder. It is issued through
            // Query only for its side effect, and the returned rows are not used.
            _databaseService.Connection.Query<StudyGroupContactRelation>("DELETE FROM studygroupscontacts WHERE StudyGroupId = ?", studyGroupId).Count();
        }

        private IEnumerable<StudyGroupContactRelation> GetStudyGroupContactsRelations(string studyGroupId)
        {
            // Returns the filtered table query. Rows are read only when the caller enumerates it,
            // as GetStudyGroupContacts does with ToList.
            return _databaseService.Connection.Table<StudyGroupContactRelation>()
                .Where(rel => rel.StudyGroupId == studyGroupId);
        }
    }
}
