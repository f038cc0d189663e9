// Stand-in for the MvvmCross 3 Messenger plugin (Cirrious.MvvmCross.Plugins.Messenger): a hub that delivers each
// published message, on the publishing thread, to every current subscriber of the message's type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        /// <summary>
        /// This stub accepts a null sender, while the MvvmCross message constructor throws
        /// ArgumentNullException for one.
        /// </summary>
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public sealed class MvxSubscriptionToken
    {
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public sealed class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public MvxSubscriptionToken Token;
            public Type MessageType;
            public Action<MvxMessage> Deliver;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var subscription = new Subscription
            {
                Token = new MvxSubscriptionToken(),
                MessageType = typeof(TMessage),
                Deliver = message => deliveryAction((TMessage)message)
            };
            // Each delivery action is held by a strong reference until Unsubscribe, while the
            // MvvmCross hub holds subscriptions weakly by default.
            lock (_subscriptions) _subscriptions.Add(subscription);
            return subscription.Token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            lock (_subscriptions) _subscriptions.RemoveAll(subscription => subscription.Token == token);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> receivers;
            lock (_subscriptions) receivers = _subscriptions.Where(s => s.MessageType == message.GetType()).ToList();
            foreach (var receiver in receivers)
            {
                // A subscriber that unsubscribed while an earlier one ran gets nothing.
                bool current;
                lock (_subscriptions) current = _subscriptions.Contains(receiver);
                if (current) receiver.Deliver(message);
            }
        }
    }
}
