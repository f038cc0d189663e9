/*
 * Start screen view model whose commands each navigate to one feature view model, plus one that
 * publishes the homepage URL as a LinkClickedMessage for whichever subscriber opens links.
 */
using System.Windows.Input;
using Semesterplaner.Core.Messages;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

namespace Semesterplaner.Core.ViewModels {
    public sealed class StartViewModel : ClosableViewModel {
        private const string HOMEPAGE_URL = "http://www.publisher.example";

        public ICommand ShowTimeTableCommand {
            // viewHint matches the parameter name of TimeTableViewModel.Init; VIEW_HINT_SHOW_AUTO
            // makes it show the week instead of a single day.
            get { return new MvxCommand(() => ShowViewModel<TimeTableViewModel>(new {viewHint = TimeTableViewModel.VIEW_HINT_SHOW_AUTO})); }
        }

        public ICommand ShowToDoListCommand {
            get { return new MvxCommand(() => ShowViewModel<ToDoListViewModel>()); }
        }

        public ICommand ShowInfosAndNewsCommand {
            get { return new MvxCommand(() => ShowViewModel<InfosAndNewsViewModel>()); }
        }

        public ICommand ShowStudyGroupsCommand {
            get { return new MvxCommand(() => ShowViewModel<StudyGroupsViewModel>()); }
        }

        public ICommand ShowCreditPointsCommand {
            get { return new MvxCommand(() => ShowViewModel<CreditPointsViewModel>()); }
        }

        public ICommand ShowFeedbackCommand {
            get { return new MvxCommand(() => ShowViewModel<FeedbackViewModel>()); }
        }

        public ICommand OpenHomepageCommand {
            get {
                // The messenger is resolved from the container each time the command runs.
                return new MvxCommand(() => Mvx.Resolve<IMvxMessenger>().Publish(new LinkClickedMessage(this, HOMEPAGE_URL)));
            }
        }
    }
}
