/*
 * Protobuf request carrying a leaderboard type and a VIP-only flag; both are required, so a false
 * flag is still written explicitly.
 */
using ProtoBuf;

namespace Transport.Messages.Requests.Leaderboards
{
	[ProtoContract]
	public class RankLeaderboardRequestMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int LeaderbordType { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public bool VipOnly { get; set; }

		public RankLeaderboardRequestMessage()
		{
		}

		public RankLeaderboardRequestMessage(int leaderbordType, bool vipOnly)
		{
			this.LeaderbordType = leaderbordType;
			this.VipOnly = vipOnly;
		}
	}
}
