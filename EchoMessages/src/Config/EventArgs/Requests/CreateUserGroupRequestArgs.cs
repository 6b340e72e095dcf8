namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Create-user-group request; routing and auth come from RequestArgs.
	/// </summary>
	public class CreateUserGroupRequestArgs : RequestArgs
	{
		/// <summary>
		/// Request from the UI to create a new user group
		/// </summary>
		public CreateUserGroupRequest CreateUserGroupRequest { get; set; }
	}
}
