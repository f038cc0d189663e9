/*
 * Wraps a study group for display with its id and a title. Deletion resolves the study group
 * service at the moment the command runs.
 */
using System;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core.ViewModels
{
    public class StudyGroupViewModel : MvxViewModel
    {
        public StudyGroupViewModel(Models.StudyGroup studyGroup)
        {
            Id = studyGroup.Id;
            // A placeholder title is used when the stored title is null or empty.
            Title = String.IsNullOrEmpty(studyGroup.Title) ? "(kein Titel)" : studyGroup.Title;
        }

        public String Id { get; private set; }

        public String Title { get; private set; }

        public ICommand DeleteStudyGroupCommand
        {
            get { return new MvxCommand(DeleteStudyGroup); }
        }

        private void DeleteStudyGroup()
        {
            Mvx.Resolve<IStudyGroupService>().DeleteStudyGroup(Id);
        }
    }
}
