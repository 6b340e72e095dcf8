using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request devices by their indices.
	/// </summary>
	public class GetDevicesByIndicesRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of device indices to retrieve from the config service.
		/// </summary>
		public List<uint> IndexList;

		/// <summary>
		/// Tells us who we are trying to get device info about.
		/// </summary>
		public TargetGroups Target;

		/// <summary>
		/// Target comes second in the parameter list but is assigned last.
		/// </summary>
		public GetDevicesByIndicesRequestArgs(List<uint> indexList, TargetGroups target, string encryptedAuthToken, string replyTo, string correlationID)
		{
			// Index list is stored, not copied; callers sharing it will see later changes.
			IndexList = indexList;
			// Auth token for the access check.
			EncryptedAuthToken = encryptedAuthToken;
			// Reply routing.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
			// Selects which device group the indices refer to.
			Target = target;
		}
	}
}
