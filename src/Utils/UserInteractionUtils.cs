/*
 * Asks the user something by publishing request messages on the MvvmCross messenger, which is
 * resolved anew on each call, with this class as sender. Whichever subscriber receives a request
 * must show the dialog.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Messages;
using System;

namespace Semesterplaner.Core.Utils
{
  public static class UserInteractionUtils
  {
    public static void Alert(string title, string message)
    {
      IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();

      messenger.Publish<ShowAlertRequest>(new ShowAlertRequest(typeof(UserInteractionUtils), title, message));
    }

    public static void LimitReachedAlert()
    {
      Alert("Hinzufügen nicht möglich", "Sie haben die maximal mögliche Anzahl von Einträgen erreicht.");
    }

    /// <summary>
    /// The yes and no callbacks travel inside the request; noAction may be null, and this method
    /// calls neither.
    /// </summary>
    public static void YesNoChoice(string title, string message, Action yesAction, Action noAction = null)
    {
      IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();

      messenger.Publish<ShowYesNoChoiceRequest>(new ShowYesNoChoiceRequest(typeof(UserInteractionUtils), title, message, yesAction, noAction));
    }
  }
}
