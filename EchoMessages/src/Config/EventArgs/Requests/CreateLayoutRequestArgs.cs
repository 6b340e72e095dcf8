namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Used to request a layout be created.
	/// </summary>
	public class CreateLayoutRequestArgs : RequestArgs
	{
		/// <summary>
		/// Key/Value pair of all the settings we need to create a new layout.
		/// </summary>
		public CreateLayoutRequest CreateLayoutRequest { get; set; }
	}
}
