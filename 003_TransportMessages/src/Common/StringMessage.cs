/*
 * Protobuf contract wrapping a single required string as field 1; the second constructor only sets
 * that value.
 */
using ProtoBuf;

namespace Transport.Messages.Common
{
	[ProtoContract]
	public class StringMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public string Value { get; set; }
		
		public StringMessage()
		{
		}
		
		public StringMessage(string value)
		{
			this.Value = value;
		}
	}
}
