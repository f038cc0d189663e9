/*
 * Walks from the feedback page to the two legal pages and back, checking their titles and HTML,
 * then checks that opening the online survey prints the link it opened.
 */
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class FeedbackTests
    {
        [Fact]
        public void LegalInfoCommandsShowTheirPagesAndTheFeedbackLinkOpens()
        {
            using (var run = new AppRun())
            {
                run.Do("ShowFeedbackCommand");
                run.Do("ShowCompanyDetailsCommand");
                var companyDetails = run.Screen<LegalInfoViewModel>();
                Assert.Equal("Impressum", companyDetails.Title);
                Assert.Contains("www.publisher.example", companyDetails.Html);

                // CloseCommand returns to the feedback page, whose command the next line runs.
                run.Do("CloseCommand");
                run.Do("ShowTermsOfUseCommand");
                Assert.Equal("Nutzungsbedingungen", run.Screen<LegalInfoViewModel>().Title);

                run.Do("CloseCommand");
                run.Do("OpenOnlineFeedbackCommand");
                Assert.Contains("Link geöffnet: https://www.netigate.se/a/s.aspx?s=SURVEY_ID", run.Output.ToString());
            }
        }
    }
}
