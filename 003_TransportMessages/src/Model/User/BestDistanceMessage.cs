/*
 * One protobuf record holding a level, a vehicle type and a best distance as three required
 * integers; UserStateMessage carries a list of these as its repeated field 40.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class BestDistanceMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Level { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int VehicleType { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int BestDistance { get; set; }

		public BestDistanceMessage()
		{
		}

		public BestDistanceMessage(int level, int vehicleType, int bestDistance)
		{
			this.Level = level;
			this.VehicleType = vehicleType;
			this.BestDistance = bestDistance;
		}
	}
}
