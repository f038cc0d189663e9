/*
 * Stores a timetable entry, a to-do, a study group with one contact, two credit point entries and
 * a goal through the services, restarts the host in the same folder and reads them back through
 * services resolved afterwards.
 */
using System;
using System.Linq;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Xunit;

namespace Semesterplaner.Tests
{
    public class PersistenceTests
    {
        [Fact]
        public void EverythingStoredSurvivesARestart()
        {
            using (var run = new AppRun())
            {
                var timeTable = run.Resolve<ITimeTableService>();
                // Day index 2 from minute 600 (10:00); the stored end of 645 shows a default
                // length of 45 minutes.
                var entry = timeTable.CreateEntry(2, 600);
                entry.Acronym = "MAT";
                timeTable.StoreEntry(entry);

                var toDos = run.Resolve<IToDoService>();
                var toDo = toDos.CreateToDo();
                toDo.Title = "Hausarbeit";
                toDo.Faelligkeitsdatum = new DateTime(2027, 1, 15, 14, 30, 0);
                toDos.StoreToDo(toDo);

                var studyGroups = run.Resolve<IStudyGroupService>();
                var group = studyGroups.CreateStudyGroup();
                group.Title = "Analysis";
                // Contact 2 comes from the address book line "2;Jonas;Maria;Schmidt" that AppRun
                // writes.
                studyGroups.StoreStudyGroup(group, new[] { run.Resolve<IContactsService>().GetContact("2") });

                var creditPoints = run.Resolve<ICreditPointsService>();
                foreach (var score in new[] { 7.5m, 5m })
                {
                    var points = creditPoints.CreateEntry();
                    points.Score = score;
                    creditPoints.StoreEntry(points);
                }
                // Two goals are set so that the single Settings row checked below shows the second
                // replaced the first.
                creditPoints.SetGoal(90);
                creditPoints.SetGoal(180);

                // A new host over the same files; the assertions below use services resolved after
                // it.
                run.Start();

                var storedEntry = Assert.Single(run.Resolve<ITimeTableService>().GetEntries());
                Assert.Equal(new object[] { entry.Id, "MAT", 2u, 600u, 645u }, new object[] { storedEntry.Id, storedEntry.Acronym, storedEntry.DayOfWeekIndex, storedEntry.FromMinutesSinceMidnight, storedEntry.ToMinutesSinceMidnight });
                var storedToDo = run.Resolve<IToDoService>().GetToDoForId(toDo.Id);
                Assert.Equal("Hausarbeit", storedToDo.Title);
                Assert.Equal(toDo.Faelligkeitsdatum, storedToDo.Faelligkeitsdatum);
                var storedGroup = Assert.Single(run.Resolve<IStudyGroupService>().GetStudyGroups());
                Assert.Equal(new object[] { group.Id, "Analysis" }, new object[] { storedGroup.Id, storedGroup.Title });
                // The display name joins first, middle and last name with spaces.
                Assert.Equal("Jonas Maria Schmidt", Assert.Single(run.Resolve<IStudyGroupService>().GetStudyGroupContacts(group.Id)).DisplayName);
                // 7.5 + 5 = 12.5.
                Assert.Equal(12.5m, run.Resolve<ICreditPointsService>().GetOverallScore());
                Assert.Equal(180, run.Resolve<ICreditPointsService>().GetGoal());
                Assert.Single(run.Resolve<IDatabaseService>().Connection.Table<Settings>());
            }
        }
    }
}
