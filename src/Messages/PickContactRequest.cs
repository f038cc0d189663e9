/*
 * A parameterless request to start picking a contact. One shared instance, whose sender is its own
 * type, is reused for every publish.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class PickContactRequest : MvxMessage
    {
        private PickContactRequest(object sender)
            : base(sender)
        {
        }

        public static readonly PickContactRequest Message = new PickContactRequest(typeof(PickContactRequest));
    }
}
