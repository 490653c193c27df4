/*
 * Protobuf contract carrying two integers as required fields 1 and 2, so each is written
 * explicitly even when it is zero.
 */
using ProtoBuf;

namespace Transport.Messages.Common
{
	[ProtoContract]
	public class TwoIntMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Value1 { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int Value2 { get; set; }

		public TwoIntMessage()
		{
		}

		public TwoIntMessage(int value1, int value2)
		{
			this.Value1 = value1;
			this.Value2 = value2;
		}
	}
}
