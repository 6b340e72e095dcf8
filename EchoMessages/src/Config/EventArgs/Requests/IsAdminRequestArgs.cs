namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Request to check if a user is an admin
	/// </summary>
	public class IsAdminRequestArgs : RequestArgs
	{
	}
}
