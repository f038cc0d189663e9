/*
 * Base view model that tracks message subscriptions and drops them when it closes. Subclasses
 * register handlers through RegisterMessage, and Close unsubscribes all of them before asking
 * MvvmCross to close this view model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Semesterplaner.Core.Messages;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

namespace Semesterplaner.Core.ViewModels {
    public abstract class ClosableViewModel : MvxViewModel {
        private readonly IList<ISubscription> _subscriptions;

        public ICommand CloseCommand {
            // A new command is created on every read.
            get { return new MvxCommand(Close); }
        }

        public ICommand ShowNotYetImplementedCommand {
            get { return NotYetImplemented.ShowCommand; }
        }

        protected ClosableViewModel() {
            _subscriptions = new List<ISubscription>(3);
        }

        public void UnregisterMessages() {
            foreach (var subscription in _subscriptions) {
                subscription.Unsubscribe();
            }
            // Clearing makes a second call do nothing.
            _subscriptions.Clear();
        }

        protected void RegisterMessage<TEvent>(Action<TEvent> handler) where TEvent : MvxMessage {
            _subscriptions.Add(new Subscription<TEvent>(handler));
        }

        protected void Close() {
            UnregisterMessages();
            Close(this);
        }
    }
}
