/*
 * Exercises the study group screens end to end: building a group in the editor, listing and
 * deleting groups, and the cap on how many may exist. Groups are either created by commands issued
 * with run.Do or stored directly through IStudyGroupService, and both paths are checked through
 * the service. Contact ids are queued in run.Answers ahead of AddContactCommand. The contacts the
 * service returns follow run.ContactsFile, which one test rewrites during the run.
 */
using System.IO;
using System.Linq;
using Semesterplaner.Core;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class StudyGroupTests
    {
        [Fact]
        public void NewGroupIsSavedWithItsMembersAndAGoneMemberIsDropped()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowStudyGroupsCommand");
                run.Do("NewGroupCommand");
                run.Do("EditingGroup.Title Analysis");
                run.Do("EditingGroup.Description Dienstags in der Bibliothek");
                // Each queued id answers the AddContactCommand that follows it. Id 99 adds no one,
                // since only three names appear afterwards.
                foreach (var id in new[] { "2", "1", "3", "99" })
                {
                    run.Answers.Enqueue(id);
                    run.Do("AddContactCommand");
                }
                var editor = run.Screen<EditStudyGroupViewModel>();
                // The editor shows contacts 1, 2 and 3 in that order, although they were added as
                // 2, 1, 3. Removing index 2 next therefore drops contact 3.
                Assert.Equal(new[] { "Anna Becker", "Jonas Maria Schmidt", "Lea Wagner" }, editor.GroupContacts.Select(c => c.DisplayName));
                run.Do("GroupContacts[2].RemoveContactCommand");
                run.Do("SaveAndCloseCommand");

                var group = Assert.Single(run.Resolve<IStudyGroupService>().GetStudyGroups());
                Assert.Equal(new[] { "Analysis", "Dienstags in der Bibliothek" }, new[] { group.Title, group.Description });
                // The stored group keeps the order in which contacts were added, 2 then 1, not the
                // editor's display order.
                Assert.Equal(new[] { "2", "1" }, run.Resolve<IStudyGroupService>().GetStudyGroupContacts(group.Id).Select(c => c.Id));
                var members = new StudyGroupContacts(group);
                members.AddContact(run.Resolve<IContactsService>().GetContact("3"));
                // AddContact on a StudyGroupContacts built from the stored group appends after the
                // loaded members.
                Assert.Equal(new[] { "2", "1", "3" }, members.Contacts.Select(c => c.Id));

                run.Do("EditGroupCommand StudyGroups[0]");
                run.Do("ShowContactCommand GroupContacts[1]");
                Assert.Contains("Kontakt: Jonas Maria Schmidt", run.Output.ToString());
                // After this rewrite the file holds only contact 2, so contact 1 at index 0 no
                // longer resolves. Showing it prints no contact, and it disappears from the
                // editor's list.
                File.WriteAllLines(run.ContactsFile, new[] { "2;Jonas;Maria;Schmidt" });
                run.Do("ShowContactCommand GroupContacts[0]");
                Assert.DoesNotContain("Kontakt: Anna Becker", run.Output.ToString());
                Assert.Equal(new[] { "Jonas Maria Schmidt" }, run.Screen<EditStudyGroupViewModel>().GroupContacts.Select(c => c.DisplayName));
            }
        }

        [Fact]
        public void GroupsAreListedByTitleAndDeletedOneOrAllAfterYes()
        {
            using (var run = new AppRun())
            {
                var service = run.Resolve<IStudyGroupService>();
                foreach (var title in new[] { "Statistik", "Analysis", "Chemie" })
                {
                    var group = service.CreateStudyGroup();
                    group.Title = title;
                    service.StoreStudyGroup(group, new[] { run.Resolve<IContactsService>().GetContact("1") });
                }
                run.Do("ShowStudyGroupsCommand");
                var list = run.Screen<StudyGroupsViewModel>();
                // The list is ordered by title, not by the order of storing.
                Assert.Equal(new[] { "Analysis", "Chemie", "Statistik" }, list.StudyGroups.Select(g => g.Title));

                run.Do("StudyGroups[0].DeleteStudyGroupCommand");
                Assert.Equal(new[] { "Chemie", "Statistik" }, list.StudyGroups.Select(g => g.Title));

                run.Do("EditGroupCommand StudyGroups[0]");
                run.Do("DeleteAndCloseCommand");
                Assert.Equal(new[] { "Statistik" }, list.StudyGroups.Select(g => g.Title));

                // With "nein" every group stays; with "yes" all are removed.
                run.Answers.Enqueue("nein");
                run.Do("DeleteGroupsCommand");
                Assert.True(list.HasStudyGroups);
                run.Answers.Enqueue("yes");
                run.Do("DeleteGroupsCommand");
                Assert.False(list.HasStudyGroups);
            }
        }

        [Fact]
        public void NewGroupIsRefusedAtThirtyGroups()
        {
            using (var run = new AppRun())
            {
                var service = run.Resolve<IStudyGroupService>();
                for (var i = 0; i < 30; i++) service.StoreStudyGroup(service.CreateStudyGroup(), new Core.Models.Contact[0]);
                run.Do("ShowStudyGroupsCommand");
                run.Do("NewGroupCommand");
                // At 30 groups the command keeps the list screen and only writes a notice.
                Assert.IsType<StudyGroupsViewModel>(run.Host.Current);
                Assert.Contains("Hinweis: Hinzufügen nicht möglich", run.Output.ToString());
            }
        }
    }
}
