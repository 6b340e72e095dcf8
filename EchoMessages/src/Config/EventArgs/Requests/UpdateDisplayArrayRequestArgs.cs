namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request a display array be updated in the exclusivity redis database.
	/// </summary>
	public class UpdateDisplayArrayRequestArgs : RequestArgs
	{
		/// <summary>
		/// Display array object to save and create in the redis cache.
		/// </summary>
		public DisplayArrayConfigurationObject DisplayArray { get; set; }
	}
}
