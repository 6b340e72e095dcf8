namespace Echo.Messages.Config.EventArgs.Requests
{

	/// <summary>
	/// Used to request a layout be updated.
	/// </summary>
	public class UpdateLayoutRequestArgs : RequestArgs
	{
		/// <summary>
		/// Layout to overwrite existing one in database
		/// </summary>
		public DisplayArrayLayoutObject Layout { get; set; }
	}
}
