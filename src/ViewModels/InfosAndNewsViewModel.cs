/*
 * View model for an info screen whose commands each open OnlineContentViewModel for one
 * RemoteContentKey. Init asks the remote content service for the tip of the day. The reply is
 * handled by HandleOnlineContent, registered for RemoteContentDeliveryMessage in the constructor,
 * and the text in its teaser comment becomes TipOfTheDayTeaser.
 */
using System;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core.ViewModels
{
	public sealed class InfosAndNewsViewModel: ClosableViewModel
	{
		public InfosAndNewsViewModel(IRemoteContentService remoteContentService)
		{
			_remoteContentService = remoteContentService;
			RegisterMessages();
		}
		
		public ICommand ShowTipOfTheDayCommand
		{
			get { return CreateShowContentCommand(RemoteContentKey.TipOfTheDay); }
		}
		
		public ICommand ShowPreviousTipOfTheDayCommand
		{
			get { return CreateShowContentCommand(RemoteContentKey.PreviousTipOfTheDay); }
		}
		
		public ICommand ShowRecommendedBooksCommand
		{
			get { return CreateShowContentCommand(RemoteContentKey.RecommendedBooks); }
		}
		
		public ICommand ShowHotlineCommand
		{
			get { return CreateShowContentCommand(RemoteContentKey.Hotline); }
		}
		
		public bool HasTipOfTheDayTeaser
		{
			get { return !string.IsNullOrWhiteSpace(_tipOfTheDayTeaser); }
		}
		
		public string TipOfTheDayTeaser
		{
			get { return _tipOfTheDayTeaser; }
			set
			{
				_tipOfTheDayTeaser = value;
				RaisePropertyChanged(() => TipOfTheDayTeaser);				
				// HasTipOfTheDayTeaser is computed from the same field, so bindings to it have to
				// be notified here as well.
				RaisePropertyChanged(() => HasTipOfTheDayTeaser);
			}
		}
		
		public void Init()
		{
			_remoteContentService.RequestRemoteContentMessage(RemoteContentKey.TipOfTheDay);
		}
		
		private ICommand CreateShowContentCommand(RemoteContentKey contentToShow)
		{
			return new MvxCommand(() => 
				ShowViewModel<OnlineContentViewModel>(new { contentKey = contentToShow }));
		}

		private void RegisterMessages()
		{
			RegisterMessage<RemoteContentDeliveryMessage>(HandleOnlineContent);
		}

		private void HandleOnlineContent(RemoteContentDeliveryMessage contentInfo)
		{
			// Deliveries for other keys, or with any other status, are ignored and leave the
			// previous teaser in place.
			if (contentInfo.ContentKey == RemoteContentKey.TipOfTheDay &&
				contentInfo.Status == RemoteContentStatus.Available)
			{
				TipOfTheDayTeaser = ExtractTeaser(contentInfo.Content);
			}
		}
		
		private static string ExtractTeaser(string html)
		{
			if (html != null)
			{
				int markerStart = html.IndexOf(TEASER_MARKER, StringComparison.Ordinal);
				if (markerStart >= 0)
				{
					// For "<!-- TEASER Read more -->", the search for "-->" starts at the marker,
					// and the text between the marker's end and "-->" is trimmed to "Read more". A
					// missing "-->" or an empty span gives null.
					int teaserEnd = html.IndexOf("-->", markerStart, StringComparison.Ordinal);
					markerStart += TEASER_MARKER.Length;
					if (teaserEnd > markerStart)
					{
						return html.Substring(markerStart, teaserEnd - markerStart).Trim();
					}
				}
			}
			
			return null;
		}
		
		private const string TEASER_MARKER = "<!-- TEASER";
		
		private IRemoteContentService _remoteContentService;
		private string _tipOfTheDayTeaser;
	}
}
