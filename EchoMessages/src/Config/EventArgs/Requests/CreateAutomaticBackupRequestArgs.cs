namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request that an automatic backup be created.
	/// </summary>
	public class CreateAutomaticBackupRequestArgs : RequestArgs
	{

	}
}
