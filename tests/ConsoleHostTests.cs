/*
 * Runs a second ConsoleHost over the test folder from a scripted reader and checks what Run
 * printed and what it saved.
 */
using System.IO;
using Semesterplaner.Console;
using Semesterplaner.Core.Services;
using Xunit;

namespace Semesterplaner.Tests
{
    public class ConsoleHostTests
    {
        [Fact]
        public void RunReadsLinesUntilQuitAndWritesThePages()
        {
            using (var run = new AppRun())
            {
                // The unknown property prints an error without stopping Run, "nein" declines the
                // delete-all question so the saved entry remains, and "quit" ends reading, so
                // ShowToDoListCommand never runs.
                var input = new StringReader(string.Join("\n", "ShowTimeTableCommand", "NewEntryCommand", "EditingEntry.Acronym MAT",
                    "EditingEntry.Nothing", "SaveAndCloseCommand", "DeleteEntriesCommand", "nein", "quit", "ShowToDoListCommand"));
                var output = new StringWriter();
                var host = ConsoleHost.Start(input, output, run.ContactsFile);
                host.Run();

                var printed = output.ToString();
                Assert.Contains("Fehler: Unbekannt: Nothing", printed);
                Assert.Contains("Frage: Alle Einträge löschen", printed);
                Assert.DoesNotContain("ToDoListViewModel", printed);
                Assert.Contains("MAT", File.ReadAllText(Path.Combine(run.Folder, "TimeTableHtml.html")));
                Assert.Single(run.Resolve<ITimeTableService>().GetEntries());
            }
        }
    }
}
