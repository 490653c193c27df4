/*
 * Protobuf record of four required integers describing one chest, listed under field 43 of
 * UserStateMessage. The timestamp is a 32-bit int, so any value placed in it must fit the int
 * range.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class PurchasedChestMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int ChestIndex { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int ChestType { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int ChestState { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public int ChestTimestamp { get; set; }

		public PurchasedChestMessage()
		{
		}

		public PurchasedChestMessage(int chestIndex, int chestType, int chestState, int chestTimestamp)
		{
			this.ChestIndex = chestIndex;
			this.ChestType = chestType;
			this.ChestState = chestState;
			this.ChestTimestamp = chestTimestamp;
		}
	}
}
