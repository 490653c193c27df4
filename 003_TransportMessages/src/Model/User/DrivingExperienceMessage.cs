/*
 * Protobuf record pairing a level with a total value, both required integers; UserStateMessage
 * carries a list of these as its field 42.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class DrivingExperienceMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Level { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int TotalValue { get; set; }

		public DrivingExperienceMessage()
		{
		}

		public DrivingExperienceMessage(int level, int totalValue)
		{
			this.Level = level;
			this.TotalValue = totalValue;
		}
	}
}
