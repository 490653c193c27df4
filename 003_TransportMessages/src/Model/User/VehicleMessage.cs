/*
 * Protobuf record for one vehicle in UserStateMessage's field 44 list: its type, paint, wheel and
 * eight integer levels, each a required field written even when zero.
 */
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class VehicleMessage
	{
		/// <summary>
		/// Field numbers fix the wire layout; changing one makes vehicles written earlier read into
		/// the wrong property.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public int VehicleType { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int Paint { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int Wheel { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public int EngineLevel { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public int TireLevel { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public int SuspensionLevel { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public int AwdLevel { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public int GearboxLevel { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public int BalanceLevel { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public int TurboLevel { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public int FuelLevel { get; set; }

		public VehicleMessage()
		{
		}

		/// <summary>
		/// Sets all eleven fields positionally, in field-number order. Every parameter is an int,
		/// so two swapped arguments compile without error and only show up as wrong values; keep
		/// the argument order matched to field numbers 1 to 11.
		/// </summary>
		public VehicleMessage(int vehicleType, 
		                      int paint, 
		                      int wheel, 
		                      int engineLevel, 
		                      int tireLevel, 
		                      int suspensionLevel, 
		                      int awdLevel, 
		                      int gearboxLevel, 
		                      int balanceLevel, 
		                      int turboLevel, 
		                      int fuelLevel)
		{
			this.VehicleType = vehicleType;
			this.Paint = paint;
			this.Wheel = wheel;
			this.EngineLevel = engineLevel;
			this.TireLevel = tireLevel;
			this.SuspensionLevel = suspensionLevel;
			this.AwdLevel = awdLevel;
			this.GearboxLevel = gearboxLevel;
			this.BalanceLevel = balanceLevel;
			this.TurboLevel = turboLevel;
			this.FuelLevel = fuelLevel;
		}
	}
}
