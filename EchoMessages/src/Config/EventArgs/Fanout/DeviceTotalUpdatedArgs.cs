using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Device total updated arguments
	/// </summary>
	public class DeviceTotalUpdatedArgs : RequestArgs
	{
		/// <summary>
		/// Updated devices
		/// </summary>
		public DeviceTotalUpdated Updated;

		/// <summary>
		/// Device total updated event arguments
		/// </summary>
		/// <param name="updated"></param>
		public DeviceTotalUpdatedArgs(DeviceTotalUpdated updated)
		{
			// Payload is stored as given; routing fields stay unset, so the notice broadcasts.
			Updated = updated;
		}
	}
}
