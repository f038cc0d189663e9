/*
 * Feedback screen commands: one publishes a LinkClickedMessage with the survey URL for a link
 * handler to open, and two open LegalInfoViewModel with a LegalInfoKey.
 */
using System.Windows.Input;
using Semesterplaner.Core.Messages;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

namespace Semesterplaner.Core.ViewModels {
    public sealed class FeedbackViewModel : ClosableViewModel {
        private const string ONLINE_FEEDBACK_URL = "https://www.netigate.se/a/s.aspx?s=SURVEY_ID";

        public ICommand OpenOnlineFeedbackCommand {
            get { return new MvxCommand(OpenOnlineFeedback); }
        }

        public ICommand ShowCompanyDetailsCommand {
            get { return CreateShowContentCommand(LegalInfoKey.CompanyDetails); }
        }

        public ICommand ShowTermsOfUseCommand {
            get { return CreateShowContentCommand(LegalInfoKey.TermsOfUse); }
        }

        private ICommand CreateShowContentCommand(LegalInfoKey contentToShow) {
            // The anonymous object's property name, contentToShow, becomes the navigation
            // parameter name the target view model must accept.
            return new MvxCommand(() => ShowViewModel<LegalInfoViewModel>(new {contentToShow}));
        }

        private void OpenOnlineFeedback() {
            Mvx.Resolve<IMvxMessenger>().Publish(new LinkClickedMessage(this, ONLINE_FEEDBACK_URL));
        }
    }
}
