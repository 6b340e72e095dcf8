namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Used to request the last loaded layout be applied to the UI Control.
	/// </summary>
	public class SetLastLayoutOnDisplayArrayRequestArgs : RequestArgs
	{
		/// <summary>
		/// Key/Value pair of all the settings we need to create a new layout from the UI control. 
		/// This is specially built for storing the last loaded layout because the data is not complete enough to satisfy a create layout request.
		/// </summary>
		public SetLastLayoutOnDisplayArrayRequest SetLastLayoutOnDisplayArrayRequest { get; set; }
	}
}
