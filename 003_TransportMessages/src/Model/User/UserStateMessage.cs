/*
 * Protobuf snapshot of one user's state: flags, the selected vehicle and costume parts, currency
 * counts, 64-bit unlock values, optional profile and time fields, and five repeated lists of the
 * record types defined alongside it. UserTransferMessage nests this snapshot next to a string key.
 * Field numbers 1 to 44 are the wire identity, so renumbering or reusing one makes data written
 * earlier land in the wrong member; new members need fresh numbers. The long constructor sets only
 * the required scalars and leaves nullable members null and lists empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Transport.Messages.Model.User
{
	[ProtoContract]
	public class UserStateMessage
	{
		/// <summary>
		/// Optional and nullable: when null, nothing is written for field 1 and a reader keeps
		/// null, so a missing id survives a round trip; the long constructor never sets it.
		/// </summary>
		[ProtoMember(1, IsRequired = false)]
		public int? UserId { get; set; }

		/// <summary>
		/// Fields 2 to 30 are marked required, so protobuf-net writes them even at false or zero
		/// and the receiver always gets an explicit value.
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public bool Vip { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public bool AdsRemoved { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public bool RateGame { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public int CurrentVehicleType { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public int CostumeHat { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public int CostumeHead { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public int CostumeTop { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public int CostumeBottom { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public int CostumeProp { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public int Gems { get; set; }

		[ProtoMember(12, IsRequired = true)]
		public int Coins { get; set; }

		[ProtoMember(13, IsRequired = true)]
		public int Tickets { get; set; }

		/// <summary>
		/// Fields 14 to 30 are signed 64-bit values, so whatever is stored in them must fit 64
		/// bits; each suffixed pair, such as UnlockedPaints1 and UnlockedPaints2, is two
		/// independent fields with their own numbers.
		/// </summary>
		[ProtoMember(14, IsRequired = true)]
		public long UnlockedLevels { get; set; }

		[ProtoMember(15, IsRequired = true)]
		public long UnlockedVehicleTypes { get; set; }

		[ProtoMember(16, IsRequired = true)]
		public long BoughtSpecialOffers { get; set; }

		[ProtoMember(17, IsRequired = true)]
		public long UnlockedPaints1 { get; set; }

		[ProtoMember(18, IsRequired = true)]
		public long UnlockedPaints2 { get; set; }

		[ProtoMember(19, IsRequired = true)]
		public long UnlockedWheels1 { get; set; }

		[ProtoMember(20, IsRequired = true)]
		public long UnlockedWheels2 { get; set; }

		[ProtoMember(21, IsRequired = true)]
		public long UnlockedCostumeHats1 { get; set; }

		[ProtoMember(22, IsRequired = true)]
		public long UnlockedCostumeHats2 { get; set; }

		[ProtoMember(23, IsRequired = true)]
		public long UnlockedCostumeHeads1 { get; set; }

		[ProtoMember(24, IsRequired = true)]
		public long UnlockedCostumeHeads2 { get; set; }

		[ProtoMember(25, IsRequired = true)]
		public long UnlockedCostumeTops1 { get; set; }

		[ProtoMember(26, IsRequired = true)]
		public long UnlockedCostumeTops2 { get; set; }

		[ProtoMember(27, IsRequired = true)]
		public long UnlockedCostumeBottoms1 { get; set; }

		[ProtoMember(28, IsRequired = true)]
		public long UnlockedCostumeBottoms2 { get; set; }

		[ProtoMember(29, IsRequired = true)]
		public long UnlockedCostumeProps1 { get; set; }

		[ProtoMember(30, IsRequired = true)]
		public long UnlockedCostumeProps2 { get; set; }

		/// <summary>
		/// Name and Country are optional strings: null is omitted on the wire and stays null after
		/// reading, and the long constructor leaves both null.
		/// </summary>
		[ProtoMember(31, IsRequired = false)]
		public string Name { get; set; }

		[ProtoMember(32, IsRequired = false)]
		public string Country { get; set; }

		/// <summary>
		/// Fields 33 to 39 are nullable ints, so an unset value stays distinct from zero: null
		/// writes nothing and remains null after reading.
		/// </summary>
		[ProtoMember(33, IsRequired = false)]
		public int? CurrentSpecialOfferIndex { get; set; }

		[ProtoMember(34, IsRequired = false)]
		public int? DoubleTicketsTime { get; set; }

		[ProtoMember(35, IsRequired = false)]
		public int? VipDoubleTicketsTime { get; set; }

		[ProtoMember(36, IsRequired = false)]
		public int? FreeChestTime { get; set; }

		[ProtoMember(37, IsRequired = false)]
		public int? VipChestTime { get; set; }

		[ProtoMember(38, IsRequired = false)]
		public int? SpecialOfferTime { get; set; }

		[ProtoMember(39, IsRequired = false)]
		public int? LastCollectTicketsTime { get; set; }

		/// <summary>
		/// Repeated fields 40 to 44 start as empty lists, so after construction, or after reading a
		/// payload with no items, each property is an empty list rather than null; protobuf-net
		/// adds read items to that list, and an empty list writes nothing.
		/// </summary>
		[ProtoMember(40)]
		public List<BestDistanceMessage> BestDistance { get; set; } = new List<BestDistanceMessage>();

		[ProtoMember(41)]
		public List<CollectedCoinBagMessage> CollectedCoinBag { get; set; } = new List<CollectedCoinBagMessage>();

		[ProtoMember(42)]
		public List<DrivingExperienceMessage> DrivingExperience { get; set; } = new List<DrivingExperienceMessage>();

		[ProtoMember(43)]
		public List<PurchasedChestMessage> PurchasedChest { get; set; } = new List<PurchasedChestMessage>();

		/// <summary>
		/// One VehicleMessage per entry; nothing here stops two entries from sharing a VehicleType.
		/// </summary>
		[ProtoMember(44)]
		public List<VehicleMessage> Vehicle { get; set; } = new List<VehicleMessage>();

		public UserStateMessage()
		{
		}

		/// <summary>
		/// Sets fields 2 to 30 in declaration order. Because the arguments are positional ints,
		/// longs and bools, swapping two of the same type still compiles. UserId and fields 31 to
		/// 44 keep their defaults.
		/// </summary>
		public UserStateMessage(bool vip, 
		                        bool adsRemoved, 
		                        bool rateGame, 
		                        int currentVehicleType, 
		                        int costumeHat, 
		                        int costumeHead, 
		                        int costumeTop, 
		                        int costumeBottom, 
		                        int costumeProp, 
		                        int gems, 
		                        int coins, 
		                        int tickets, 
		                        long unlockedLevels, 
		                        long unlockedVehicleTypes, 
		                        long boughtSpecialOffers, 
		                        long unlockedPaints1, 
		                        long unlockedPaints2, 
		                        long unlockedWheels1, 
		                        long unlockedWheels2, 
		                        long unlockedCostumeHats1, 
		                        long unlockedCostumeHats2, 
		                        long unlockedCostumeHeads1, 
		                        long unlockedCostumeHeads2, 
		                        long unlockedCostumeTops1, 
		                        long unlockedCostumeTops2, 
		                        long unlockedCostumeBottoms1, 
		                        long unlockedCostumeBottoms2, 
		                        long unlockedCostumeProps1, 
		                        long unlockedCostumeProps2)
		{
			this.Vip = vip;
			this.AdsRemoved = adsRemoved;
			this.RateGame = rateGame;
			this.CurrentVehicleType = currentVehicleType;
			this.CostumeHat = costumeHat;
			this.CostumeHead = costumeHead;
			this.CostumeTop = costumeTop;
			this.CostumeBottom = costumeBottom;
			this.CostumeProp = costumeProp;
			this.Gems = gems;
			this.Coins = coins;
			this.Tickets = tickets;
			this.UnlockedLevels = unlockedLevels;
			this.UnlockedVehicleTypes = unlockedVehicleTypes;
			this.BoughtSpecialOffers = boughtSpecialOffers;
			this.UnlockedPaints1 = unlockedPaints1;
			this.UnlockedPaints2 = unlockedPaints2;
			this.UnlockedWheels1 = unlockedWheels1;
			this.UnlockedWheels2 = unlockedWheels2;
			this.UnlockedCostumeHats1 = unlockedCostumeHats1;
			this.UnlockedCostumeHats2 = unlockedCostumeHats2;
			this.UnlockedCostumeHeads1 = unlockedCostumeHeads1;
			this.UnlockedCostumeHeads2 = unlockedCostumeHeads2;
			this.UnlockedCostumeTops1 = unlockedCostumeTops1;
			this.UnlockedCostumeTops2 = unlockedCostumeTops2;
			this.UnlockedCostumeBottoms1 = unlockedCostumeBottoms1;
			this.UnlockedCostumeBottoms2 = unlockedCostumeBottoms2;
			this.UnlockedCostumeProps1 = unlockedCostumeProps1;
			this.UnlockedCostumeProps2 = unlockedCostumeProps2;
		}
	}
}
