/*
 * Carries the outcome of one remote content request through the messenger: the key it concerns,
 * plus either a status or the fetched text. The properties are set only in the constructors, so a
 * published message stays fixed for every subscriber.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class RemoteContentDeliveryMessage : MvxMessage
    {
        private RemoteContentKey _contentKey;
        private RemoteContentStatus _status;
        private string _content;

        public RemoteContentDeliveryMessage(object sender, RemoteContentKey contentKey, RemoteContentStatus status)
            : base(sender)
        {
            ContentKey = contentKey;
            Status = status;
        }

        /// <summary>
        /// Supplying content always marks the message as Available, while the status-only
        /// constructor leaves Content null.
        /// </summary>
        public RemoteContentDeliveryMessage(object sender, RemoteContentKey contentKey, string content)
            : base(sender)
        {
            ContentKey = contentKey;
            Status = RemoteContentStatus.Available;
            Content = content;
        }

        public RemoteContentKey ContentKey
        {
            get { return _contentKey; }
            private set { _contentKey = value; }
        }

        public RemoteContentStatus Status
        {
            get { return _status; }
            private set { _status = value; }
        }

        public string Content
        {
            get { return _content; }
            private set { _content = value; }
        }
    }
}
