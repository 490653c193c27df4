/*
 * Protobuf reply to an authorization request: the success flag, access token and user id are
 * required, while the error text is optional.
 */
using ProtoBuf;

namespace Transport.Messages.Responses.Authorization
{
	[ProtoContract]
	public class AuthorizationResponseMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public bool Success { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public string AccessToken { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int UserId { get; set; }

		[ProtoMember(4, IsRequired = false)]
		public string ErrorMessage { get; set; }

		public AuthorizationResponseMessage()
		{
		}

		/// <summary>
		/// Leaves ErrorMessage null, and a null optional string is omitted when serialized.
		/// </summary>
		public AuthorizationResponseMessage(bool success, string accessToken, int userId)
		{
			this.Success = success;
			this.AccessToken = accessToken;
			this.UserId = userId;
		}
	}
}
