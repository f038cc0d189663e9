/*
 * Shows one remote content item as an HTML page. The page starts as a built-in loading note, and
 * Init stores the key, sets the title and asks the service for the content. The delivered message
 * later replaces the page with the content or with one of two built-in error pages. Messages for
 * other keys are ignored.
 */
using System;
using System.Linq.Expressions;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class OnlineContentViewModel : ClosableViewModel
    {
        private IRemoteContentService _remoteContentService;
        private string _title;
        private string _contentHtml;
        private RemoteContentKey _contentKey;

        /// <summary>
        /// Complete XHTML documents with inline styles, so nothing external has to load to show
        /// them. The three pages differ only in note colors and message text.
        /// </summary>
        const string PLEASE_WAIT_HTML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><style type='text/css'>html {" +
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
"  text-align: center;" +
"  padding: 0.75em;" +
"  border: #EF8D30 2px solid;" +
"  background: #F9D1AC;" +
"}</style></head><body><div class=\"note\">wird geladen ...</div></body></html>";


                const string NETWORK_ERROR_HTML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><style type='text/css'>html {" +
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
"  text-align: center;" +
"  padding: 0.75em;" +
"  border: #EF4130 2px solid;" +
"  background: #F9B3AC;" +	
"}</style></head><body><div class=\"note\">Inhalt konnte nicht geladen werden.<br/>Bitte prüfen Sie, ob die Anwendung auf das Internet zugreifen kann, und versuchen Sie es erneut.</div></body></html>";

		const string LOAD_FAILED_HTML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><style type='text/css'>html {" +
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
"  text-align: center;" +
"  padding: 0.75em;" +
"  border: #EF4130 2px solid;" +
"  background: #F9B3AC;" +	
"}</style></head><body><div class=\"note\">Derzeit stehen keine Inhalte zur Verfügung.<br/>Bitte versuchen Sie es später erneut.</div></body></html>";

		public OnlineContentViewModel(IRemoteContentService remoteContentService)
        {
            _remoteContentService = remoteContentService;
            // The loading page is in place before any request is made, so the view has something
            // to show until a message arrives.
            _contentHtml = PLEASE_WAIT_HTML;
            // Registered in the constructor, before Init requests content, because a cached result
            // is published during that request and would otherwise be missed.
            RegisterMessages();
        }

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
        /// Must be called after construction for the view to get a title and content. Until then
        /// Title is null and the loading page stays.
        /// </summary>
        public void Init(RemoteContentKey contentKey)
        {
            _contentKey = contentKey;
            Title = _remoteContentService.GetTitle(contentKey);
            // The result is not returned here; it arrives through HandleOnlineContent.
            _remoteContentService.RequestRemoteContentMessage(contentKey);
        }

        private void RegisterMessages()
        {
        	RegisterMessage<RemoteContentDeliveryMessage>(HandleOnlineContent);
        }

        private void HandleOnlineContent(RemoteContentDeliveryMessage contentInfo)
        {
        	// Every delivery message reaches this handler, so only those for this view's key
        	// change the page.
        	if (contentInfo.ContentKey == _contentKey)
        	{
        		// Pending and UntriedAccess match none of these branches and leave the current
        		// page unchanged.
        		if (contentInfo.Status == RemoteContentStatus.Available)
        		{
        			Html = contentInfo.Content;
        		}
        		if (contentInfo.Status == RemoteContentStatus.LoadFailed)
        		{
        			Html = LOAD_FAILED_HTML;
        		}
        		if (contentInfo.Status == RemoteContentStatus.NetworkError)
        		{
        			Html = NETWORK_ERROR_HTML;
        		}
        	}
        }
    }
}
