/*
 * Lists study groups sorted by title and opens the editor for new or existing groups. The list is
 * loaded lazily from IStudyGroupService on first read and dropped whenever a
 * StudyGroupsChangedMessage arrives, so the next read reloads it. New groups are refused once
 * MAX_ENTRIES exist, and deleting all groups asks a question first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class StudyGroupsViewModel : ClosableViewModel
    {
        private const int MAX_ENTRIES = 30;
        private readonly IStudyGroupService _studyGroupService;
        private IList<StudyGroupViewModel> _studyGroups;

        public StudyGroupsViewModel(IStudyGroupService studyGroupService)
        {
            _studyGroupService = studyGroupService;
            RegisterMessages();
        }

        public IList<StudyGroupViewModel> StudyGroups
        {
            // Reading this property, directly or through HasStudyGroups, triggers the load when
            // nothing is cached.
            get { return _studyGroups ?? (LoadStudyGroups()); }
        }

        public string StudyGroupsWelcomeText
        {
            get { return "Organisieren Sie hier Ihre Kontakte in Lerngruppen."; }
        }

        public bool HasStudyGroups
        {
            get { return StudyGroups.Count != 0; }
        }

        public ICommand NewGroupCommand
        {
            // Each read builds a new command that wraps the handler.
            get { return new MvxCommand(NewGroup); }
        }

        public ICommand EditGroupCommand
        {
            get { return new MvxCommand<StudyGroupViewModel>(ShowGroup); }
        }

        public ICommand DeleteGroupsCommand
        {
            get { return new MvxCommand(ShowDeleteGroupsQuestion); }
        }

        private void NewGroup()
        {
            // For example, with 29 groups a new one may be created, but at 30 the limit alert is
            // shown instead.
            if (StudyGroups.Count < MAX_ENTRIES)
            {
                ShowNewGroup();
            }
            else
            {
                UserInteractionUtils.LimitReachedAlert();
            }
        }

        private void ShowNewGroup()
        {
            ShowGroup(_studyGroupService.CreateStudyGroup());
        }

        private void ShowGroup(StudyGroupViewModel studyGroupViewModel)
        {
            // Reads the model again by Id, because the list item is a view model and the editor is
            // opened with the StudyGroup model.
            ShowViewModel<EditStudyGroupViewModel>(_studyGroupService.GetStudyGroup(studyGroupViewModel.Id));
        }

        private void ShowGroup(StudyGroup studyGroup)
        {
            ShowViewModel<EditStudyGroupViewModel>(studyGroup);
        }

        private void ShowDeleteGroupsQuestion()
        {
            if (HasStudyGroups)
            {
                // No question is shown when there are no groups.
                UserInteractionUtils.YesNoChoice("Alle Lerngruppen löschen",
                    "Wirklich alle Lerngruppen löschen?",
                    DeleteGroups);
            }
        }

        private void DeleteGroups()
        {
            // The list refreshes only through StudyGroupsChangedMessage; nothing here clears
            // _studyGroups.
            _studyGroupService.DeleteAllStudyGroups();
        }

        private void RegisterMessages()
        {
            RegisterMessage<StudyGroupsChangedMessage>(msg =>
            {
                Refresh();
            });
        }

        private void Refresh()
        {
            _studyGroups = null; // Refresh list
            // Raising both events lets bindings read StudyGroups again, which reloads the list,
            // and also the empty-state flag.
            RaisePropertyChanged(() => StudyGroups);
            RaisePropertyChanged(() => HasStudyGroups);
        }

        private IList<StudyGroupViewModel> LoadStudyGroups()
        {
            // Ordering by title happens here, in memory, on each reload.
            _studyGroups = _studyGroupService.GetStudyGroups()
                .OrderBy(studyGroup => studyGroup.Title)
                .Select(studyGroup => new StudyGroupViewModel(studyGroup))
                .ToList();

            return _studyGroups;
        }
    }
}
