using System;
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Device total updated arguments
	/// </summary>
	public class DeviceTotalUpdatedDetailsArgs
	{
		/// <summary>
		/// Updated devices details
		/// </summary>
		public DeviceTotalUpdatedDetails DeviceTotalUpdatedDetails;

		/// <summary>
		/// Device total updated event arguments
		/// </summary>
		/// <param name="deviceTotalUpdatedDetails"></param>
		public DeviceTotalUpdatedDetailsArgs(DeviceTotalUpdatedDetails deviceTotalUpdatedDetails)
		{
			// Not a RequestArgs, so it has no routing or auth fields.
			DeviceTotalUpdatedDetails = deviceTotalUpdatedDetails;
		}
	}
}
