/*
 * Chooses one of two fixed pages by key and exposes it, together with its title, for a view to
 * show as HTML. Init must run before Title and Html hold anything. Both setters raise
 * PropertyChanged, so a bound view picks up the new values.
 */
namespace Semesterplaner.Core.ViewModels
{
    /// <summary>
    /// Shows the company details or the terms of use as a local page.
    /// </summary>
    public sealed class LegalInfoViewModel : ClosableViewModel
    {
        private string _title;
        private string _contentHtml;

        /// <summary>
        /// The shared page head: phone-sized styles, text scaling switched off in WebKit, and the
        /// opening of the note box that PAGE_END_HTML closes.
        /// </summary>
        const string PAGE_START_HTML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><style type='text/css'>html {" +
"  -webkit-text-size-adjust: none;" +
"}" +
"body {" +
"  color: #666666;" +
"  background-color: #EEE8DB;" +
"  font-family: sans-serif;" +
"  font-size: 1.255em;" +
"}" +
"div.note {" +
"  margin: 1em;" +
"  padding: 0.75em;" +
"}</style></head><body><div class=\"note\">";

        const string PAGE_END_HTML = "</div></body></html>";

        /// <summary>
        /// Each page is PAGE_START_HTML, its own body and PAGE_END_HTML. All three are constants,
        /// so they are joined at compile time.
        /// </summary>
        const string COMPANY_DETAILS_HTML = PAGE_START_HTML +
"<h1>Impressum</h1>" +
"<p>Diese App wird vom Verlag herausgegeben.</p>" +
"<p>Die vollständigen Angaben zum Anbieter finden Sie auf der Homepage des Verlags:<br/>" +
"<a href=\"http://www.publisher.example\">www.publisher.example</a></p>" + PAGE_END_HTML;

        const string TERMS_OF_USE_HTML = PAGE_START_HTML +
"<h1>Nutzungsbedingungen</h1>" +
"<p>Die App dient Ihrer persönlichen Planung des Semesters.</p>" +
"<p>Die geltenden Nutzungsbedingungen finden Sie auf der Homepage des Verlags:<br/>" +
"<a href=\"http://www.publisher.example\">www.publisher.example</a></p>" + PAGE_END_HTML;

        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Html
        {
            get { return _contentHtml; }
            private set
            {
                _contentHtml = value;
                RaisePropertyChanged(() => Html);
            }
        }

        /// <summary>
        /// Any key other than CompanyDetails shows the terms of use.
        /// </summary>
        public void Init(LegalInfoKey contentToShow)
        {
            if (contentToShow == LegalInfoKey.CompanyDetails)
            {
                Title = "Impressum";
                Html = COMPANY_DETAILS_HTML;
            }
            else
            {
                Title = "Nutzungsbedingungen";
                Html = TERMS_OF_USE_HTML;
            }
        }
    }
}
