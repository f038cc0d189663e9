/*
 * One shared message instance, with its own type as sender, is published by the credit points
 * service after every change to the entries.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class CreditPointsChangedMessage : MvxMessage
    {
        private CreditPointsChangedMessage(object sender) : base(sender)
        { }

        public static readonly CreditPointsChangedMessage Message = new CreditPointsChangedMessage(typeof(CreditPointsChangedMessage));
    }
}
