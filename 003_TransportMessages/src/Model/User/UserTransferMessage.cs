/*
 * Protobuf envelope nesting a full UserStateMessage as field 1 beside a string DataKey as field 2,
 * both marked required.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class UserTransferMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public UserStateMessage UserState { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public string DataKey { get; set; }

		public UserTransferMessage()
		{
		}

		public UserTransferMessage(UserStateMessage userState, string dataKey)
		{
			this.UserState = userState;
			this.DataKey = dataKey;
		}
	}
}
