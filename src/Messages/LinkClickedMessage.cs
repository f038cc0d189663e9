/*
 * Messenger message carrying the URL a view model wants opened, along with the object that
 * published it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages {
    public sealed class LinkClickedMessage : MvxMessage {
        public LinkClickedMessage(object sender, string url) : base(sender) {
            URL = url;
        }

        public string URL {
            get; private set;
        }
    }
}
