namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request that a layout set its order position to the config requests.
	/// </summary>
	public class SetLayoutOrderRequestArgs : RequestArgs
	{
		/// <summary>
		/// Layout ID
		/// </summary>
		public string LayoutID;

		/// <summary>
		/// Order in which the layout should be displayed in the list.
		/// </summary>
		public uint Order;

		/// <summary>
		/// Sets one layout's position; no auth token is set.
		/// </summary>
		public SetLayoutOrderRequestArgs(string layoutID, uint order, string replyTo, string correlationID)
		{
			// Layout whose position is set.
			LayoutID = layoutID;
			// Unsigned, so the position cannot be negative.
			Order = order;
			// Reply routing.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
