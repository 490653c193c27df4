/*
 * Protobuf record of a level and a distance, both required integers; UserStateMessage carries a
 * list of these as its field 41.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class CollectedCoinBagMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Level { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int Distance { get; set; }

		public CollectedCoinBagMessage()
		{
		}

		public CollectedCoinBagMessage(int level, int distance)
		{
			this.Level = level;
			this.Distance = distance;
		}
	}
}
