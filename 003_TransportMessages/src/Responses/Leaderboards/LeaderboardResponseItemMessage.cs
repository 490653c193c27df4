/*
 * Protobuf record for one leaderboard row: position, user id, country, name, rank, score and the
 * VIP flag are required, and the vehicle is an optional nullable int.
 */
using ProtoBuf;

namespace Transport.Messages.Responses.Leaderboards
{
	[ProtoContract]
	public class LeaderboardResponseItemMessage
	{
		[ProtoMember(1, IsRequired = true)]
		public int Position { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int UserId { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public string Country { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public string Name { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public int Rank { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public int Score { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public bool Vip { get; set; }

		[ProtoMember(8, IsRequired = false)]
		public int? Vehicle { get; set; }

		public LeaderboardResponseItemMessage()
		{
		}

		/// <summary>
		/// Sets the seven required fields; Vehicle stays null, which protobuf-net omits, so rows
		/// built this way read back with no vehicle.
		/// </summary>
		public LeaderboardResponseItemMessage(int position, int userId, string country, string name, int rank, int score, bool vip)
		{
			this.Position = position;
			this.UserId = userId;
			this.Country = country;
			this.Name = name;
			this.Rank = rank;
			this.Score = score;
			this.Vip = vip;
		}
	}
}
