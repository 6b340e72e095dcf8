namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Create-user request; routing and auth come from RequestArgs.
	/// </summary>
	public class CreateUserRequestArgs : RequestArgs
	{
		/// <summary>
		/// Request from the UI to create a new user
		/// </summary>
		public CreateUserRequest CreateUserRequest { get; set; }
	}
}
