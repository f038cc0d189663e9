/*
 * Drives the start screen through the AppRun harness and checks the value converters directly. The
 * first two tests create a fresh AppRun in a using block, issue commands by name with run.Do and
 * read the result from run.Host.Current, run.Screen or the text collected in run.Output. The
 * converter test needs no run and calls Convert and ConvertBack with the invariant culture.
 */
using System;
using System.Globalization;
using Semesterplaner.Core.Converters;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class StartScreenTests
    {
        [Fact]
        public void EachCommandShowsItsScreenAndTheHomepageLinkOpens()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowTimeTableCommand");
                // Opening the timetable from the start screen gives the week view, not the
                // single-day view.
                Assert.False(run.Screen<TimeTableViewModel>().ShowsSingleDay);
                run.Do("CloseCommand");

                // Each pair holds a command name and the screen type it must open. CloseCommand
                // must bring the start screen back each time, otherwise the next pass starts from
                // the wrong screen.
                var screens = new[]
                {
                    Tuple.Create("ShowToDoListCommand", typeof(ToDoListViewModel)),
                    Tuple.Create("ShowStudyGroupsCommand", typeof(StudyGroupsViewModel)),
                    Tuple.Create("ShowCreditPointsCommand", typeof(CreditPointsViewModel)),
                    Tuple.Create("ShowFeedbackCommand", typeof(FeedbackViewModel))
                };
                foreach (var screen in screens)
                {
                    run.Do(screen.Item1);
                    Assert.IsType(screen.Item2, run.Host.Current);
                    run.Do("CloseCommand");
                    Assert.IsType<StartViewModel>(run.Host.Current);
                }

                run.Do("OpenHomepageCommand");
                // The homepage command only reports the opened link as text in the output, and
                // that text is all the test can check.
                Assert.Contains("Link geöffnet: http://www.publisher.example", run.Output.ToString());
            }
        }

        [Fact]
        public void NotYetImplementedShowsItsAlert()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowNotYetImplementedCommand");
                // Only the alert text is checked; no change of screen is asserted.
                Assert.Contains("Hinweis: Beta Version: Diese Funktion steht noch nicht zur Verfügung.", run.Output.ToString());
            }
        }

        [Fact]
        public void ConvertersAsAViewCallsThem()
        {
            var culture = CultureInfo.InvariantCulture;
            // Not inverts the value in both directions.
            Assert.Equal(false, new Not().Convert(true, typeof(bool), null, culture));
            Assert.Equal(true, new Not().ConvertBack(false, typeof(bool), null, culture));
            // Zero converts to an empty string rather than "0", and text that is not a number
            // converts back to zero.
            Assert.Equal(string.Empty, new IntegerStringConverter().Convert(0, typeof(string), null, culture));
            Assert.Equal("42", new IntegerStringConverter().Convert(42, typeof(string), null, culture));
            Assert.Equal(0, new IntegerStringConverter().ConvertBack("abc", typeof(int), null, culture));
            // This converts percent to a fraction: 25 gives 0.25f. Converting back, 0.259f gives
            // 25, so the 25.9 loses its fraction instead of being rounded up.
            Assert.Equal(0.25f, new PercentageFloatConverter().Convert(25, typeof(float), null, culture));
            Assert.Equal(25, new PercentageFloatConverter().ConvertBack(0.259f, typeof(int), null, culture));
            // A blank value, here a single space, is replaced by the parameter; other text passes
            // through unchanged.
            Assert.Equal("(kein Titel)", new PlaceholderText().Convert(" ", typeof(string), "(kein Titel)", culture));
            Assert.Equal("Mathe", new PlaceholderText().Convert("Mathe", typeof(string), "(kein Titel)", culture));
            // The parameter names the day and matches regardless of case, so "tuesday" matches
            // Tuesday.
            Assert.Equal(true, new IsDayOfWeek().Convert(DayOfWeek.Tuesday, typeof(bool), "tuesday", culture));
            Assert.Equal(false, new IsDayOfWeek().Convert(DayOfWeek.Monday, typeof(bool), "Tuesday", culture));
            // The constructor takes the value for true first and the value for false second, so
            // false yields 0.4f.
            Assert.Equal(0.4f, new BooleanFloatConverter(1f, 0.4f).Convert(false, typeof(float), null, culture));
        }
    }
}
