/*
 * A payload-free notice that the stored study groups changed. StudyGroupService publishes this one
 * shared instance after each store or delete.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class StudyGroupsChangedMessage : MvxMessage
    {
        private StudyGroupsChangedMessage(object sender)
            : base(sender)
        {
        }

        public static readonly StudyGroupsChangedMessage Message = new StudyGroupsChangedMessage(typeof(StudyGroupsChangedMessage));
    }
}
