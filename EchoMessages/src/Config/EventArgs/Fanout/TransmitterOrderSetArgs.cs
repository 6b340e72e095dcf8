using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services the new order positions of transmitters.
	/// </summary>
	public class TransmitterOrderSetArgs
	{
		/// <summary>
		/// Maps transmitter ID to its new position.
		/// </summary>
		public Dictionary<string, uint> Transmitters;

		/// <summary>
		/// Not a RequestArgs; the dictionary is stored, not copied.
		/// </summary>
		public TransmitterOrderSetArgs(Dictionary<string, uint> transmitters)
		{
			// Stored as given.
			Transmitters = transmitters;
		}
	}
}
