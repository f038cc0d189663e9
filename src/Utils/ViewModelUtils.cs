/*
 * Turns a parsed AppProtocolURL into an MvvmCross view model request. Show opens
 * TimeTableViewModel with the day index passed as the viewHint string. Edit loads an entry by id
 * and New creates one for a day and a minute. Both pass the entry's properties as a bundle to
 * EditTimeTableEntryViewModel, using an ITimeTableService resolved from the Mvx container on each
 * call.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Platform;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.ViewModels;

namespace Semesterplaner.Core.Utils
{
	public static class ViewModelUtils
	{
		public static MvxViewModelRequest CreateViewModelRequest(AppProtocolURL url)
		{
			switch (url.Command)
			{
			case TimeTableCommand.Show:
				return CreateTimeTableViewModelRequest(url.Parameters[0]);
			case TimeTableCommand.Edit:
				return CreateEditTimeTableEntryViewModelRequest(url.Parameters[0]);
			case TimeTableCommand.New:
				// New expects two numeric parameters, the day index and then the minutes since
				// midnight, as NewTimeTableEntryURL writes them; a missing or non-numeric one
				// makes the index or uint.Parse throw.
				return CreateNewTimeTableEntryViewModelRequest(
						uint.Parse(url.Parameters[0]), 
						uint.Parse(url.Parameters[1]));
			default:
				return null;	
			}			
		}
		
		private static MvxViewModelRequest CreateTimeTableViewModelRequest(
				string dayOfWeekIndex)
		{
			var parameters = new Dictionary<string, string> () 
				{ 
					{ "viewHint", dayOfWeekIndex }
				};
			return CreateViewModelRequest(typeof(TimeTableViewModel), 
					parameters);
		}
		
		private static MvxViewModelRequest CreateEditTimeTableEntryViewModelRequest(
				string entryId)
		{
			return CreateViewModelRequest(typeof(EditTimeTableEntryViewModel), 
					GetTimeTableService().GetEntry(entryId).ToSimplePropertyDictionary());
		}
		
		private static MvxViewModelRequest CreateNewTimeTableEntryViewModelRequest(
				uint dayOfWeekIndex, uint minutesSinceMidnight)
		{
			return CreateViewModelRequest(typeof(EditTimeTableEntryViewModel), 
					GetTimeTableService().CreateEntry(dayOfWeekIndex, 
							minutesSinceMidnight).ToSimplePropertyDictionary());
		}
		
		private static MvxViewModelRequest CreateViewModelRequest(Type viewModelType, 
				IDictionary<string, string> parameters)
		{
			return new MvxViewModelRequest(viewModelType,
					new MvxBundle(parameters), null, null);
		}
		
		private static ITimeTableService GetTimeTableService()
		{
			return Mvx.Resolve<ITimeTableService>();
		}		
	}
}
