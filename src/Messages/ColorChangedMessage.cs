using Cirrious.MvvmCross.Plugins.Messenger;

namespace Semesterplaner.Core.Messages
{
	/// <summary>
	/// 	Sent from the system when any color configuration has been changed.
	/// </summary>
	public sealed class ColorChangedMessage: MvxMessage
	{
		/// <summary>
		/// colorId names the color configuration that changed.
		/// </summary>
		public ColorChangedMessage(object sender, uint colorId): base(sender)
		{
			ColorId = colorId;
		}
		
		public uint ColorId
		{
		    get { return _colorId; }
			private set { _colorId = value; }
		}
		
		private uint _colorId;
	}
}
