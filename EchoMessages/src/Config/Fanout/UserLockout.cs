namespace Echo.Messages.Config.Fanout
{
#if !MOBILE_CLIENT
	using Newtonsoft.Json;
#endif
	using Config.Responses;

	public class UserLockout : BaseResponse
	{
		/// <summary>
		/// User ID
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		/// User lockout constructor
		/// </summary>
		/// <param name="success">Result of user lockout</param>
		/// <param name="message"></param>
		/// <param name="id">User ID</param>
		public UserLockout(bool success, string message, string id) : base(success, message)
		{
			ID = id;
		}
	}
}
