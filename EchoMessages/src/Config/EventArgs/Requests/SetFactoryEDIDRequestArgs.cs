namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Event args for setting factory EDID's
	/// </summary>
	public class SetFactoryEDIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// Set factory EDID request
		/// </summary>
		public SetFactoryEDIDRequest SetFactoryEDIDRequest { get; set; }
	}
}
