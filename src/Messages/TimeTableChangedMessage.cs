using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Messages
{
	/// <summary>
	/// 	Sent from the system when any TimeTable entries have been changed.
	/// </summary>
	public sealed class TimeTableChangedMessage: MvxMessage
	{
		/// <summary>
		/// entry is the changed timetable entry.
		/// </summary>
		public TimeTableChangedMessage(object sender, TimeTableEntry entry): base(sender)
		{
			Entry = entry;
		}
		
		public TimeTableEntry Entry
		{
		    get { return _entry;}
			private set { _entry = value; }
		}
		
		private TimeTableEntry _entry;
	}
}
