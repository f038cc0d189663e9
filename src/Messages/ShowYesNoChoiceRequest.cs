/*
 * A request for a two-answer dialog. Along with the title and message, it carries the callback to
 * run for each answer.
 */
using System;

using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
    public sealed class ShowYesNoChoiceRequest : MvxMessage
    {
        /// <summary>
        /// NoAction stays null unless one is passed, so a "no" answer may have nothing to run.
        /// </summary>
        public ShowYesNoChoiceRequest(object sender, string title, string message, Action yesAction, Action noAction = null)
            : base(sender)
        {
            Title = title;
            Message = message;
            YesAction = yesAction;
            NoAction = noAction;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public Action YesAction { get; private set; }

        public Action NoAction { get; private set; }
    }
}
