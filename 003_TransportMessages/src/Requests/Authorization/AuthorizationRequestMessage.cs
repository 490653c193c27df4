/*
 * Protobuf request carrying an integer account type and two identifier strings, all three
 * required; the second constructor fills every field, and the parameterless one lets the
 * serializer build an instance.
 */
using ProtoBuf;

namespace Transport.Messages.Requests.Authorization
{
	[ProtoContract]
	public class AuthorizationRequestMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int AccountType { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public string Uid { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public string DeviceUID { get; set; }

		public AuthorizationRequestMessage()
		{
		}

		public AuthorizationRequestMessage(int accountType, string uid, string deviceUID)
		{
			this.AccountType = accountType;
			this.Uid = uid;
			this.DeviceUID = deviceUID;
		}
	}
}
