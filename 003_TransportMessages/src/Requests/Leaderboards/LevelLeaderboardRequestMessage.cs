/*
 * Protobuf request naming a level and a leaderboard type, with an optional vehicle.
 */
using ProtoBuf;

namespace Transport.Messages.Requests.Leaderboards
{
	[ProtoContract]
	public class LevelLeaderboardRequestMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Level { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int LeaderbordType { get; set; }

		/// <summary>
		/// Nullable and left null by the constructor; null is omitted on the wire, so readers can
		/// tell an absent vehicle from vehicle 0.
		/// </summary>
		[ProtoMember(3, IsRequired = false)]
		public int? Vehicle { get; set; }

		public LevelLeaderboardRequestMessage()
		{
		}

		public LevelLeaderboardRequestMessage(int level, int leaderbordType)
		{
			this.Level = level;
			this.LeaderbordType = leaderbordType;
		}
	}
}
