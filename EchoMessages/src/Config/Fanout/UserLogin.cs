namespace Echo.Messages.Config.Fanout
{
#if !MOBILE_CLIENT
	using Newtonsoft.Json;
#endif
	using Config.Responses;

	public class UserLogin : BaseResponse
	{
		/// <summary>
		/// User ID
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		/// User login constructor
		/// </summary>
		/// <param name="success">Result of user login</param>
		/// <param name="message"></param>
		/// <param name="id">User ID</param>
		public UserLogin(bool success, string message, string id) : base(success, message)
		{
			ID = id;
		}
	}
}
