/*
 * Declares creating, listing, storing and deleting study groups; a group's contacts are read by
 * group id and passed alongside the group when storing.
 */
using Semesterplaner.Core.Models;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services 
{
    /// <summary>
    /// Interface of the StudyGroupService
    /// </summary>
    public interface IStudyGroupService
    {
        StudyGroup CreateStudyGroup();

        StudyGroup GetStudyGroup(string studyGroupId);

        IList<StudyGroup> GetStudyGroups();

        IList<Contact> GetStudyGroupContacts(string studyGroupId);

        void StoreStudyGroup(StudyGroup group, IEnumerable<Contact> studyGroupContacts);

        void DeleteStudyGroup(string studyGroupId);

        /// <summary>
        /// Overload that deletes by the group object instead of its id.
        /// </summary>
        void DeleteStudyGroup(StudyGroup group);

        void DeleteAllStudyGroups();
    }
}
