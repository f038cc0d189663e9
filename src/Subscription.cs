/*
 * Subscribes a handler to TEvent messages on construction and keeps the returned token, so
 * Unsubscribe can cancel exactly that subscription. The messenger is resolved from the container
 * on each access.
 */
using System;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core
{
    public sealed class Subscription<TEvent> : ISubscription
        where TEvent : MvxMessage
    {
        private readonly MvxSubscriptionToken _token;

        public Subscription(Action<TEvent> handler)
        {
            _token = Messenger.Subscribe(handler);
        }

        private static IMvxMessenger Messenger
        {
            get { return Mvx.Resolve<IMvxMessenger>(); }
        }

        public void Unsubscribe()
        {
            Messenger.Unsubscribe<TEvent>(_token);
        }
    }
}
