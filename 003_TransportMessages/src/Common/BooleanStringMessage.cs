/*
 * Protobuf contract pairing a success flag, written even when false, with optional message text
 * that is left out of the payload while null.
 */
using ProtoBuf;

namespace Transport.Messages.Common
{
	[ProtoContract]
	public class BooleanStringMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public bool Success { get; set; }

		[ProtoMember(2, IsRequired = false)]
		public string Message { get; set; }
		
		public BooleanStringMessage()
		{
		}
		
		public BooleanStringMessage(bool success)
		{
			this.Success = success;
		}
	}
}
