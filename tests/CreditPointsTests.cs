/*
 * Drives the credit points page through AppRun's host, checking goal limits, input checks on
 * entries, the derived sum and percentage, deletion, and the seventy-entry cap.
 */
using Semesterplaner.Core.Services;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class CreditPointsTests
    {
        [Fact]
        public void GoalSumPercentageAndInputChecks()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowCreditPointsCommand");
                var view = run.Screen<CreditPointsViewModel>();
                run.Do("CreditPointsGoal 180");
                // A goal of 1000 is refused, so 180 stays; with no entries yet the percentage is
                // 0.
                run.Do("CreditPointsGoal 1000");
                Assert.Equal(180, view.CreditPointsGoal);
                Assert.Equal(0, view.CreditPointsPercentage);

                run.Do("NewEntryCommand");
                run.Do("NewEntryCommand");
                run.Do("CreditPointsEntries[0].Field Mathe");
                run.Do("CreditPointsEntries[0].Field Informatik");
                run.Do("CreditPointsEntries[0].Grade 1,7");
                run.Do("CreditPointsEntries[0].CreditPointsInput 30");
                run.Do("CreditPointsEntries[1].CreditPointsInput 15,5");
                // Each of these is refused without an error line, so entry 1 keeps 15,5.
                foreach (var invalid in new[] { "abc", "100", "-1", "12345" })
                {
                    run.Do("CreditPointsEntries[1].CreditPointsInput " + invalid);
                }

                Assert.Equal(new[] { "Mathe", "1,7", "15,5" }, new[] { view.CreditPointsEntries[0].Field, view.CreditPointsEntries[0].Grade, view.CreditPointsEntries[1].CreditPointsInput });
                // The service adds 30 + 15.5 = 45.5, while the page drops the fraction, showing
                // 45, and 45 / 180 = 25 percent.
                Assert.Equal(45.5m, run.Resolve<ICreditPointsService>().GetOverallScore());
                Assert.Equal(45, view.CreditPointsSum);
                Assert.Equal(25, view.CreditPointsPercentage);

                // 45 / 40 would be 112.5 percent; the page shows 100.
                run.Do("CreditPointsGoal 40");
                Assert.Equal(100, view.CreditPointsPercentage);

                // Entry 0 held 30, so 15.5 remains, again shown as 15.
                run.Do("CreditPointsEntries[0].DeleteEntryCommand");
                Assert.Equal(15, view.CreditPointsSum);
                // Queued as the answer to the confirmation question that DeleteAllCommand asks.
                run.Answers.Enqueue("ja");
                run.Do("DeleteAllCommand");
                Assert.Empty(view.CreditPointsEntries);
            }
        }

        [Fact]
        public void NewEntryIsRefusedAtSeventyEntries()
        {
            using (var run = new AppRun())
            {
                var service = run.Resolve<ICreditPointsService>();
                // Fills the store behind the page, so the page opens with seventy entries; its
                // NewEntryCommand then adds nothing and prints a notice.
                for (var i = 0; i < 70; i++) service.StoreEntry(service.CreateEntry());
                run.Do("ShowCreditPointsCommand");
                run.Do("NewEntryCommand");
                Assert.Equal(70, run.Screen<CreditPointsViewModel>().CreditPointsEntries.Count);
                Assert.Contains("Hinweis: Hinzufügen nicht möglich", run.Output.ToString());
            }
        }
    }
}
