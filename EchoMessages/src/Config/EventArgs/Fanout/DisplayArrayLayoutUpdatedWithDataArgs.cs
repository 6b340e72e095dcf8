using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a layout has been updated. All the data in the display array is used to update the layout.
	/// </summary>
	public class DisplayArrayLayoutUpdatedWithDataArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload carrying the full layout data; routing comes from RequestArgs.
		/// </summary>
		public DisplayArrayLayoutUpdatedWithData DisplayArrayLayoutUpdatedWithData { get; set; }
	}
}
