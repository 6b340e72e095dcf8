namespace Echo.Messages.Config.Fanout
{
#if !MOBILE_CLIENT
	using Newtonsoft.Json;
#endif
	using Config.Responses;

	public class UserGroupUpdated : BaseResponse
	{
		/// <summary>
		/// User group ID
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		/// User group updated constructor
		/// </summary>
		/// <param name="success">Result of user group updated</param>
		/// <param name="message"></param>
		/// <param name="id">User group ID</param>
		public UserGroupUpdated(bool success, string message, string id) : base(success, message)
		{
			ID = id;
		}
	}
}
