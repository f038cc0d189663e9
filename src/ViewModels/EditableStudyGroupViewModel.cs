/*
 * Holds an editable snapshot of a study group's id, title and description, copied in at
 * construction. GetEditedStudyGroup writes the edited text onto the stored group, or onto a new
 * one, without saving it.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class EditableStudyGroupViewModel : MvxViewModel
    {
        private string _id;
        private string _title;
        private string _description;

        public EditableStudyGroupViewModel(StudyGroup studyGroup)
        {
            ReadFrom(studyGroup);
        }

        public string Id
        {
            get { return _id; }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // A value that IsNullOrLimited rejects is dropped, but the change notice still
                // fires, so the bound field re-reads and shows the previous title. Description
                // works the same way with 200.
                if (StringUtils.IsNullOrLimited(value, 24))
                {
                    _title = value;
                }
                RaisePropertyChanged(() => Title);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (StringUtils.IsNullOrLimited(value, 200))
                {
                    _description = value;
                }
                RaisePropertyChanged(() => Description);
            }
        }

        public StudyGroup GetEditedStudyGroup()
        {
            var studyGroupService = Mvx.Resolve<IStudyGroupService>();
            // WriteTo copies only the title and description. A stored group keeps its id, while a
            // new one keeps whatever id new StudyGroup() gives it.
            var studyGroup = studyGroupService.GetStudyGroup(_id) ?? studyGroupService.CreateStudyGroup();
            WriteTo(studyGroup);
            return studyGroup;
        }

        private void ReadFrom(StudyGroup studyGroup)
        {
            _id = studyGroup.Id;
            _title = studyGroup.Title;
            _description = studyGroup.Description;
        }

        private void WriteTo(StudyGroup studyGroup)
        {
            studyGroup.Title = _title;
            studyGroup.Description = _description;
        }
    }
}
