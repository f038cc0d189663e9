using Cirrious.CrossCore.UI;

namespace Semesterplaner.Core
{
    public enum ContactOperation
    {
        Add,
        Remove
    }

    public interface ISubscription
    {
        void Unsubscribe();
    }

    /* company details,
     * terms of use */
    public enum LegalInfoKey
    {
        CompanyDetails,
        TermsOfUse
    }

    /* RemoteContentStatus:
     * UntriedAccess    - no attempt to access content has been performed yet
     * Pending          - an attempt to access the content is in progress
     * LoadFailed       - this is remote content and the loading didn't succeed due to some error other than a network error
     * NetworkError     - the content is remote - it cannot be loaded due to some network error
     * Available        - the content is available (it could be remote or local) */
    public enum RemoteContentStatus
    {
        UntriedAccess,
        Pending,
        LoadFailed,
        NetworkError,
        Available
    }

    public struct RemoteContent
    {
        public RemoteContentStatus _status;
        public string              _title, _url, _content;
    }

    public enum RemoteContentKey
    {
        TipOfTheDay, PreviousTipOfTheDay, RecommendedBooks, Hotline
    }
}
