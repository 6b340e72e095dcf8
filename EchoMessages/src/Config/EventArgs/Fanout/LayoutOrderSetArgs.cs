using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services the new order positions of layouts.
	/// </summary>
	public class LayoutOrderSetArgs
	{
		/// <summary>
		/// Maps layout ID to its new position.
		/// </summary>
		public Dictionary<string, uint> Layouts;

		/// <summary>
		/// Not a RequestArgs; the dictionary is stored, not copied.
		/// </summary>
		public LayoutOrderSetArgs(Dictionary<string, uint> layouts)
		{
			// Stored as given.
			Layouts = layouts;
		}
	}
}
