namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Used to request a display array be created in the exclusivity redis database.
	/// </summary>
	public class CreateDisplayArrayRequestArgs : RequestArgs
	{
		/// <summary>
		/// Key/Value pair of all the settings we need to create a new display array.
		/// </summary>
		public CreateDisplayArrayRequest CreateDisplayArrayRequest { get; set; }
	}
}
