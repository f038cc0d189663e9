/*
 * Fetches a fixed set of remote text items over HTTP, caches each until the next midnight, and
 * reports every outcome through the messenger instead of returning it. A request publishes a
 * cached result at once, does nothing while that key is downloading, and otherwise starts a
 * download that later stores and publishes its result. Status and content live in _remoteContent
 * and expiry in _bestBefore, both indexed by the key's integer value and guarded by _lock.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Utils;

namespace Semesterplaner.Core.Services
{
    public sealed class RemoteContentService : IRemoteContentService
    {
        private IMvxMessenger _messenger;
        /// <summary>
        /// Entry order must match the numeric values of RemoteContentKey, because every lookup
        /// indexes this array by casting the key. Each entry starts as UntriedAccess.
        /// </summary>
        private static readonly RemoteContent[] _remoteContent = new RemoteContent[]
        {
            new RemoteContent { _title = "Lerntipp", _status = RemoteContentStatus.UntriedAccess, _url = "https://www.verlag.example/app.php/aktuellertipp" },
            new RemoteContent { _title = "Vorherige Lerntipps", _status = RemoteContentStatus.UntriedAccess, _url = "https://www.verlag.example/app.php/letztertipp" },
            new RemoteContent { _title = "Buchtipps", _status = RemoteContentStatus.UntriedAccess, _url = "https://www.verlag.example/app.php/buchtipps" },
            new RemoteContent { _title = "Start ins Studium", _status = RemoteContentStatus.UntriedAccess, _url = "https://www.verlag.example/app.php/hotline" },
        };
        private readonly object _lock = new object();
        /// <summary>
        /// Expiry time of each key, indexed like _remoteContent.
        /// </summary>
        private readonly DateTime[] _bestBefore = new DateTime[_remoteContent.Length];

        public RemoteContentService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public string GetTitle(RemoteContentKey contentKey)
        {
            return _remoteContent[(int) contentKey]._title;
        }

        public void RequestRemoteContentMessage(RemoteContentKey contentKey)
        {
        	// A key that is already Pending returns here without a second request. The running
        	// download publishes its result to every subscriber when it finishes.
        	if (ServedFromCache(contentKey) || IsPendingContent(contentKey))
        	{
        		return; // dann kein weiterer Download-Request
        	}
        	// Not awaited: the call returns before the download completes, and callers get the
        	// result only through the published message.
        	DownloadContentAsync(contentKey);
        }

        private bool ServedFromCache(RemoteContentKey contentKey)
        {
        	lock (_lock)
        	{
        		if (IsValidContent(contentKey))
        		{
        			PublishResult(contentKey);
        			return true;
        		}
        	}
        	return false;
	    }

        private bool IsPendingContent(RemoteContentKey contentKey)
        {
        	lock (_lock)
        	{
        		return _remoteContent[(int)contentKey]._status == RemoteContentStatus.Pending;
        	}
        }
        
        private bool IsValidContent(RemoteContentKey contentKey)
        {
        	lock (_lock)
        	{
        		if (_remoteContent[(int)contentKey]._status == RemoteContentStatus.Available)
        		{
        			var now = DateTime.Now;
        			// For example, content stored at 14:30 gets an expiry of 0:00 the next day, so
        			// requests until midnight are served from the cache.
        			return now.CompareTo(_bestBefore[(int)contentKey]) < 0; // JETZT ist vor _bestBefore
        		}
        		return false;
        	}
        }
    
        private async Task DownloadContentAsync(RemoteContentKey contentKey)
        {
        	try
        	{
        		lock (_lock)
        		{
        			// Marking the key Pending before the first await means a request arriving
        			// while the download runs sees it as in flight.
        			_remoteContent[(int)contentKey]._status = RemoteContentStatus.Pending;
        		}

        		// Live download:
				using var httpClient = new HttpClient();
				using var response = await httpClient.GetAsync(ContentUrl(_remoteContent[(int) contentKey]._url));
				var responseText = await response.Content.ReadAsStringAsync();
				if (response.IsSuccessStatusCode && !String.IsNullOrEmpty(responseText))
				{
					CacheResult(contentKey, responseText);
				}
				else
				{
					CacheResult(contentKey, RemoteContentStatus.LoadFailed);
				}
			}
			catch
			{
				// Any exception from the request or from reading the body is recorded as
				// NetworkError. A non-success status or an empty body is recorded as LoadFailed
				// instead.
				CacheResult(contentKey, RemoteContentStatus.NetworkError);
			}
			// Reached after success, failure and exception alike, so subscribers receive either
			// the content or a failure status.
			PublishResult(contentKey);
        }

        /// <summary>
        /// SEMESTERPLANER_CONTENT_HOST, when set, replaces the part before "/app.php/".
        /// </summary>
        private static string ContentUrl(string url)
        {
            var host = Environment.GetEnvironmentVariable("SEMESTERPLANER_CONTENT_HOST");
            // A host value that ends in a slash has it trimmed before the entry's "/app.php/..."
            // path is appended, so the slash is not doubled.
            return String.IsNullOrEmpty(host) ? url : host.TrimEnd('/') + url.Substring(url.IndexOf("/app.php/", StringComparison.Ordinal));
        }

        private void CacheResult(RemoteContentKey contentKey, string content)
        {
        	lock (_lock)
        	{
        		_remoteContent[(int)contentKey]._status = RemoteContentStatus.Available;
        		_remoteContent[(int)contentKey]._content = content;
        		_bestBefore[(int)contentKey] = DateTime.Now;
        		_bestBefore[(int)contentKey] = _bestBefore[(int)contentKey].Date.AddDays(1); // ergibt "morgen 0.00 Uhr"
        	}
        }

	    private void CacheResult(RemoteContentKey contentKey, RemoteContentStatus status)
	    {
	    	lock (_lock)
	    	{
	    		_remoteContent[(int)contentKey]._status = status;
				_remoteContent[(int)contentKey]._content = null;
				// Failures are not served from the cache because IsValidContent checks for
				// Available first, so the next request tries the download again.
				_bestBefore[(int)contentKey] = DateTime.Now; // Ergebnis fehlerhaft, verbrauche den Cache
	    	}
	    }
        
        private void PublishResult(RemoteContentKey contentKey)
        {
        	RemoteContentDeliveryMessage msg;
        	lock (_lock)
        	{
        		if (_remoteContent[(int)contentKey]._status == RemoteContentStatus.Available)
        		{
        			msg = new RemoteContentDeliveryMessage(this, contentKey, _remoteContent[(int)contentKey]._content);
        		}
        		else
        		{
        			msg = new RemoteContentDeliveryMessage(this, contentKey, _remoteContent[(int)contentKey]._status);
        		}
        	}
        	// Because the message is published after the lock is released, requests on other
        	// threads do not wait on subscriber handlers.
        	_messenger.Publish(msg); // außerhalb des lock's
        }
    }
}
