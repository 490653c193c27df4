/*
 * Serializes and deserializes a fixed set of message classes in the protocol buffers wire format,
 * written out by hand as a protobuf-net TypeModel. protobuf-net asks GetKeyImpl for a type's
 * integer key, which is its index in knownTypes, and then calls Serialize or Deserialize with that
 * key. Each switch routes the key to a typed Write or Read overload. Write overloads emit each
 * property under a fixed field number through small helpers, and lists or nested objects go out as
 * length-prefixed sub-messages. Read overloads loop over field headers, create the target lazily
 * through Ensure, merge into an existing instance when one is given, and skip unknown fields.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections;
using System.Collections.Generic;
using Transport.Messages.Common;
using Transport.Messages.Model.User;
using Transport.Messages.Requests.Authorization;
using Transport.Messages.Requests.Leaderboards;
using Transport.Messages.Responses.Authorization;
using Transport.Messages.Responses.Leaderboards;

public sealed class PBSerializator : TypeModel
{
	/// <summary>
	/// Position in this array is the key used by both switches below, so entry 0 must pair with
	/// case 0, entry 1 with case 1, and so on. Inserting or reordering an entry shifts every later
	/// key. A new type goes at the end, with a matching case in both Serialize and Deserialize.
	/// </summary>
	private static readonly Type[] knownTypes = new Type[]
	{
		typeof(BooleanStringMessage),
		typeof(IntMessage),
		typeof(StringMessage),
		typeof(TwoIntMessage),
		typeof(UserStateMessage),
		typeof(BestDistanceMessage),
		typeof(CollectedCoinBagMessage),
		typeof(DrivingExperienceMessage),
		typeof(PurchasedChestMessage),
		typeof(VehicleMessage),
		typeof(UserTransferMessage),
		typeof(AuthorizationRequestMessage),
		typeof(LevelLeaderboardRequestMessage),
		typeof(RankLeaderboardRequestMessage),
		typeof(AuthorizationResponseMessage),
		typeof(LeaderboardResponseMessage),
		typeof(LeaderboardResponseItemMessage)
	};

	/// <summary>
	/// The class declares no fields of its own, and every helper below is static.
	/// </summary>
	public PBSerializator()
	{
	}

	protected override int GetKeyImpl(Type type)
	{
		// Array's IList.IndexOf matches the exact Type, so a subclass of a listed message is not
		// found and gets -1, which no switch case handles. For example, typeof(IntMessage) gives 1
		// and typeof(LeaderboardResponseItemMessage) gives 16.
		return ((IList)knownTypes).IndexOf(type);
	}

	protected override void Serialize(int key, object value, ProtoWriter dest)
	{
		// A key with no case writes nothing and raises no error here.
		switch(key)
		{
			case 0: Write((BooleanStringMessage)value, dest); break;
			case 1: Write((IntMessage)value, dest); break;
			case 2: Write((StringMessage)value, dest); break;
			case 3: Write((TwoIntMessage)value, dest); break;
			case 4: Write((UserStateMessage)value, dest); break;
			case 5: Write((BestDistanceMessage)value, dest); break;
			case 6: Write((CollectedCoinBagMessage)value, dest); break;
			case 7: Write((DrivingExperienceMessage)value, dest); break;
			case 8: Write((PurchasedChestMessage)value, dest); break;
			case 9: Write((VehicleMessage)value, dest); break;
			case 10: Write((UserTransferMessage)value, dest); break;
			case 11: Write((AuthorizationRequestMessage)value, dest); break;
			case 12: Write((LevelLeaderboardRequestMessage)value, dest); break;
			case 13: Write((RankLeaderboardRequestMessage)value, dest); break;
			case 14: Write((AuthorizationResponseMessage)value, dest); break;
			case 15: Write((LeaderboardResponseMessage)value, dest); break;
			case 16: Write((LeaderboardResponseItemMessage)value, dest); break;
		}
	}

	protected override object Deserialize(int key, object value, ProtoReader source)
	{
		// value is an instance to merge into, or null to let the Read overload build a new one.
		// The returned object is the instance that was filled.
		switch(key)
		{
			case 0: return Read((BooleanStringMessage)value, source);
			case 1: return Read((IntMessage)value, source);
			case 2: return Read((StringMessage)value, source);
			case 3: return Read((TwoIntMessage)value, source);
			case 4: return Read((UserStateMessage)value, source);
			case 5: return Read((BestDistanceMessage)value, source);
			case 6: return Read((CollectedCoinBagMessage)value, source);
			case 7: return Read((DrivingExperienceMessage)value, source);
			case 8: return Read((PurchasedChestMessage)value, source);
			case 9: return Read((VehicleMessage)value, source);
			case 10: return Read((UserTransferMessage)value, source);
			case 11: return Read((AuthorizationRequestMessage)value, source);
			case 12: return Read((LevelLeaderboardRequestMessage)value, source);
			case 13: return Read((RankLeaderboardRequestMessage)value, source);
			case 14: return Read((AuthorizationResponseMessage)value, source);
			case 15: return Read((LeaderboardResponseMessage)value, source);
			case 16: return Read((LeaderboardResponseItemMessage)value, source);
			// Keys outside 0 to 16, including -1 from GetKeyImpl, give null rather than an
			// exception.
			default: return null;
		}
	}

	/// <summary>
	/// Requires an exact runtime type match, so a derived class passed where its base is expected
	/// raises through TypeModel.ThrowUnexpectedSubtype instead of being written with only the base
	/// fields. Each Write overload calls this before writing any field.
	/// </summary>
	private static void CheckType(object value, Type expected)
	{
		if (value.GetType() != expected)
		{
			ThrowUnexpectedSubtype(expected, value.GetType());
		}
	}

	/// <summary>
	/// Lets every Read overload accept null and create the target only when needed. It is called on
	/// each field header and once more after the loop, so input with no fields still yields a new
	/// default instance rather than null. NoteObject registers a freshly created object with the
	/// reader for its reference tracking. A supplied instance is returned untouched.
	/// </summary>
	private static T Ensure<T>(T message, ProtoReader reader) where T : class, new()
	{
		if (message == null)
		{
			message = new T();
			ProtoReader.NoteObject(message, reader);
		}
		return message;
	}

	private static void WriteInt32Field(int field, int value, ProtoWriter writer)
	{
		// Varint encoding: small non-negative numbers take one or two bytes, and a negative int32
		// is sign-extended to ten bytes. The field is written even when the value is zero.
		ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
		ProtoWriter.WriteInt32(value, writer);
	}

	private static void WriteNullableInt32Field(int field, int? value, ProtoWriter writer)
	{
		// Only HasValue decides, so 0 is written but null writes no field at all. On input, the
		// absent field leaves the property at whatever it already holds.
		if (value.HasValue)
		{
			WriteInt32Field(field, value.GetValueOrDefault(), writer);
		}
	}

	private static void WriteInt64Field(int field, long value, ProtoWriter writer)
	{
		// Same as WriteInt32Field but with a 64-bit varint, and also written when zero.
		ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
		ProtoWriter.WriteInt64(value, writer);
	}

	private static void WriteBooleanField(int field, bool value, ProtoWriter writer)
	{
		// Booleans go out as varint 0 or 1, and false is still written.
		ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
		ProtoWriter.WriteBoolean(value, writer);
	}

	private static void WriteStringField(int field, string value, ProtoWriter writer)
	{
		// A null string is omitted entirely, while an empty string is still written as a header
		// with a zero length.
		if (value != null)
		{
			ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
			ProtoWriter.WriteString(value, writer);
		}
	}

	/// <summary>
	/// Writes a list as a repeated field. Every element gets its own header with the same field
	/// number and the length-delimited wire type, followed by its bytes. So a list of three
	/// vehicles produces three field-44 entries. Null and empty lists both write nothing, so a
	/// reader cannot tell them apart.
	/// </summary>
	private static void WriteSubItems<T>(int field, List<T> items, ProtoWriter writer, Action<T, ProtoWriter> write) where T : class
	{
		if (items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
			// StartSubItem and EndSubItem bracket the element so its length prefix is filled in.
			// They must pair on the same token, in nested order, before the next field is written.
			SubItemToken token = ProtoWriter.StartSubItem(item, writer);
			write(item, writer);
			ProtoWriter.EndSubItem(token, writer);
		}
	}

	/// <summary>
	/// Expects the header of the first element to have been read already. reader.FieldNumber still
	/// holds that field, so the loop can gather the elements that follow.
	/// </summary>
	private static List<T> ReadSubItems<T>(List<T> existing, ProtoReader reader, Func<ProtoReader, T> read)
	{
		List<T> list = existing ?? new List<T>();
		int field = reader.FieldNumber;
		// do-while because the caller already consumed the first header. TryReadFieldHeader
		// consumes the next header only when it has the same number. A consecutive run of elements
		// is read in one call, and the first different field is left for the caller's loop.
		do
		{
			SubItemToken token = ProtoReader.StartSubItem(reader);
			T item = read(reader);
			ProtoReader.EndSubItem(token, reader);
			list.Add(item);
		} while (reader.TryReadFieldHeader(field));
		// When existing was non-null, items were appended to it in place, and null tells the
		// caller there is nothing to assign. Only a newly made list is returned. If a run of
		// elements is split by another field, the caller calls again with the list set by the
		// first run, and the second run is appended to it.
		return ReferenceEquals(existing, list) ? null : list;
	}

	private static void Write(BooleanStringMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(BooleanStringMessage));
		WriteBooleanField(1, message.Success, writer);
		WriteStringField(2, message.Message, writer);
	}

	/// <summary>
	/// This is the pattern of every Read overload here: merge into message when given, otherwise
	/// create it. Fields absent from the input keep their current values.
	/// </summary>
	private static BooleanStringMessage Read(BooleanStringMessage message, ProtoReader reader)
	{
		int field;
		// ReadFieldHeader returns 0 at the end of the current message or sub-message, which ends
		// the loop.
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					message.Success = reader.ReadBoolean();
					break;
				case 2:
					string text = reader.ReadString();
					// Only a non-null result replaces the current value.
					if (text != null)
					{
						message.Message = text;
					}
					break;
				default:
					// Unknown field numbers are skipped according to their wire type, so input
					// carrying extra fields still parses.
					reader.SkipField();
					break;
			}
		}
		// Also reached without entering the loop when the input has no fields, and then it creates
		// the instance.
		return Ensure(message, reader);
	}

	private static void Write(IntMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(IntMessage));
		// The single value is always written as field 1, even when it is 0.
		WriteInt32Field(1, message.Value, writer);
	}

	private static IntMessage Read(IntMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					// Repeated field-1 entries overwrite each other, so the last one wins.
					message.Value = reader.ReadInt32();
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(StringMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(StringMessage));
		// A null Value produces an empty message, and reading that back leaves Value at its
		// default.
		WriteStringField(1, message.Value, writer);
	}

	private static StringMessage Read(StringMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					string text = reader.ReadString();
					if (text != null)
					{
						message.Value = text;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(TwoIntMessage message, ProtoWriter writer)
	{
		// Value1 and Value2 map to fields 1 and 2 and are both always written, so the pair (0, 5)
		// still takes two fields.
		CheckType(message, typeof(TwoIntMessage));
		WriteInt32Field(1, message.Value1, writer);
		WriteInt32Field(2, message.Value2, writer);
	}

	private static TwoIntMessage Read(TwoIntMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					message.Value1 = reader.ReadInt32();
					break;
				case 2:
					message.Value2 = reader.ReadInt32();
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	/// <summary>
	/// Field numbers 1 to 44 here must match the cases in the UserStateMessage Read overload one
	/// for one. Nullable ints are omitted when null. Plain ints, longs and booleans are always
	/// written, and strings only when non-null. The five lists go out last as repeated
	/// sub-messages.
	/// </summary>
	private static void Write(UserStateMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(UserStateMessage));
		WriteNullableInt32Field(1, message.UserId, writer);
		WriteBooleanField(2, message.Vip, writer);
		WriteBooleanField(3, message.AdsRemoved, writer);
		WriteBooleanField(4, message.RateGame, writer);
		WriteInt32Field(5, message.CurrentVehicleType, writer);
		WriteInt32Field(6, message.CostumeHat, writer);
		WriteInt32Field(7, message.CostumeHead, writer);
		WriteInt32Field(8, message.CostumeTop, writer);
		WriteInt32Field(9, message.CostumeBottom, writer);
		WriteInt32Field(10, message.CostumeProp, writer);
		WriteInt32Field(11, message.Gems, writer);
		WriteInt32Field(12, message.Coins, writer);
		WriteInt32Field(13, message.Tickets, writer);
		// Fields 14 to 30 are 64-bit varints, read back with ReadInt64.
		WriteInt64Field(14, message.UnlockedLevels, writer);
		WriteInt64Field(15, message.UnlockedVehicleTypes, writer);
		WriteInt64Field(16, message.BoughtSpecialOffers, writer);
		WriteInt64Field(17, message.UnlockedPaints1, writer);
		WriteInt64Field(18, message.UnlockedPaints2, writer);
		WriteInt64Field(19, message.UnlockedWheels1, writer);
		WriteInt64Field(20, message.UnlockedWheels2, writer);
		WriteInt64Field(21, message.UnlockedCostumeHats1, writer);
		WriteInt64Field(22, message.UnlockedCostumeHats2, writer);
		WriteInt64Field(23, message.UnlockedCostumeHeads1, writer);
		WriteInt64Field(24, message.UnlockedCostumeHeads2, writer);
		WriteInt64Field(25, message.UnlockedCostumeTops1, writer);
		WriteInt64Field(26, message.UnlockedCostumeTops2, writer);
		WriteInt64Field(27, message.UnlockedCostumeBottoms1, writer);
		WriteInt64Field(28, message.UnlockedCostumeBottoms2, writer);
		WriteInt64Field(29, message.UnlockedCostumeProps1, writer);
		WriteInt64Field(30, message.UnlockedCostumeProps2, writer);
		WriteStringField(31, message.Name, writer);
		WriteStringField(32, message.Country, writer);
		WriteNullableInt32Field(33, message.CurrentSpecialOfferIndex, writer);
		WriteNullableInt32Field(34, message.DoubleTicketsTime, writer);
		WriteNullableInt32Field(35, message.VipDoubleTicketsTime, writer);
		WriteNullableInt32Field(36, message.FreeChestTime, writer);
		WriteNullableInt32Field(37, message.VipChestTime, writer);
		WriteNullableInt32Field(38, message.SpecialOfferTime, writer);
		WriteNullableInt32Field(39, message.LastCollectTicketsTime, writer);
		// Passing Write picks the overload for the list's element type through the Action<T,
		// ProtoWriter> parameter.
		WriteSubItems<BestDistanceMessage>(40, message.BestDistance, writer, Write);
		WriteSubItems<CollectedCoinBagMessage>(41, message.CollectedCoinBag, writer, Write);
		WriteSubItems<DrivingExperienceMessage>(42, message.DrivingExperience, writer, Write);
		WriteSubItems<PurchasedChestMessage>(43, message.PurchasedChest, writer, Write);
		WriteSubItems<VehicleMessage>(44, message.Vehicle, writer, Write);
	}

	private static UserStateMessage Read(UserStateMessage message, ProtoReader reader)
	{
		int field;
		// Fields may arrive in any order, and each case assigns only its own property. Fields 1
		// and 33 to 39 are written only when they have a value, so their absence leaves those
		// properties unchanged.
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			string text;
			switch (field)
			{
				case 1: message.UserId = reader.ReadInt32(); break;
				case 2: message.Vip = reader.ReadBoolean(); break;
				case 3: message.AdsRemoved = reader.ReadBoolean(); break;
				case 4: message.RateGame = reader.ReadBoolean(); break;
				case 5: message.CurrentVehicleType = reader.ReadInt32(); break;
				case 6: message.CostumeHat = reader.ReadInt32(); break;
				case 7: message.CostumeHead = reader.ReadInt32(); break;
				case 8: message.CostumeTop = reader.ReadInt32(); break;
				case 9: message.CostumeBottom = reader.ReadInt32(); break;
				case 10: message.CostumeProp = reader.ReadInt32(); break;
				case 11: message.Gems = reader.ReadInt32(); break;
				case 12: message.Coins = reader.ReadInt32(); break;
				case 13: message.Tickets = reader.ReadInt32(); break;
				case 14: message.UnlockedLevels = reader.ReadInt64(); break;
				case 15: message.UnlockedVehicleTypes = reader.ReadInt64(); break;
				case 16: message.BoughtSpecialOffers = reader.ReadInt64(); break;
				case 17: message.UnlockedPaints1 = reader.ReadInt64(); break;
				case 18: message.UnlockedPaints2 = reader.ReadInt64(); break;
				case 19: message.UnlockedWheels1 = reader.ReadInt64(); break;
				case 20: message.UnlockedWheels2 = reader.ReadInt64(); break;
				case 21: message.UnlockedCostumeHats1 = reader.ReadInt64(); break;
				case 22: message.UnlockedCostumeHats2 = reader.ReadInt64(); break;
				case 23: message.UnlockedCostumeHeads1 = reader.ReadInt64(); break;
				case 24: message.UnlockedCostumeHeads2 = reader.ReadInt64(); break;
				case 25: message.UnlockedCostumeTops1 = reader.ReadInt64(); break;
				case 26: message.UnlockedCostumeTops2 = reader.ReadInt64(); break;
				case 27: message.UnlockedCostumeBottoms1 = reader.ReadInt64(); break;
				case 28: message.UnlockedCostumeBottoms2 = reader.ReadInt64(); break;
				case 29: message.UnlockedCostumeProps1 = reader.ReadInt64(); break;
				case 30: message.UnlockedCostumeProps2 = reader.ReadInt64(); break;
				case 31:
					text = reader.ReadString();
					if (text != null)
					{
						message.Name = text;
					}
					break;
				case 32:
					text = reader.ReadString();
					if (text != null)
					{
						message.Country = text;
					}
					break;
				case 33: message.CurrentSpecialOfferIndex = reader.ReadInt32(); break;
				case 34: message.DoubleTicketsTime = reader.ReadInt32(); break;
				case 35: message.VipDoubleTicketsTime = reader.ReadInt32(); break;
				case 36: message.FreeChestTime = reader.ReadInt32(); break;
				case 37: message.VipChestTime = reader.ReadInt32(); break;
				case 38: message.SpecialOfferTime = reader.ReadInt32(); break;
				case 39: message.LastCollectTicketsTime = reader.ReadInt32(); break;
				case 40:
					// Passing null makes each element a new instance. The result is assigned only
					// when ReadSubItems made a new list; otherwise it has already appended to
					// message.BestDistance. Cases 41 to 44 work the same way for their own lists.
					List<BestDistanceMessage> distances = ReadSubItems(message.BestDistance, reader, r => Read((BestDistanceMessage)null, r));
					if (distances != null)
					{
						message.BestDistance = distances;
					}
					break;
				case 41:
					List<CollectedCoinBagMessage> coinBags = ReadSubItems(message.CollectedCoinBag, reader, r => Read((CollectedCoinBagMessage)null, r));
					if (coinBags != null)
					{
						message.CollectedCoinBag = coinBags;
					}
					break;
				case 42:
					List<DrivingExperienceMessage> experience = ReadSubItems(message.DrivingExperience, reader, r => Read((DrivingExperienceMessage)null, r));
					if (experience != null)
					{
						message.DrivingExperience = experience;
					}
					break;
				case 43:
					List<PurchasedChestMessage> chests = ReadSubItems(message.PurchasedChest, reader, r => Read((PurchasedChestMessage)null, r));
					if (chests != null)
					{
						message.PurchasedChest = chests;
					}
					break;
				case 44:
					List<VehicleMessage> vehicles = ReadSubItems(message.Vehicle, reader, r => Read((VehicleMessage)null, r));
					if (vehicles != null)
					{
						message.Vehicle = vehicles;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	/// <summary>
	/// Level, VehicleType and BestDistance become fields 1 to 3 of one element inside field 40 of
	/// UserStateMessage.
	/// </summary>
	private static void Write(BestDistanceMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(BestDistanceMessage));
		WriteInt32Field(1, message.Level, writer);
		WriteInt32Field(2, message.VehicleType, writer);
		WriteInt32Field(3, message.BestDistance, writer);
	}

	/// <summary>
	/// Called from ReadSubItems after StartSubItem, so ReadFieldHeader stops at this element's
	/// length boundary, not at the end of the whole input.
	/// </summary>
	private static BestDistanceMessage Read(BestDistanceMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.Level = reader.ReadInt32(); break;
				case 2: message.VehicleType = reader.ReadInt32(); break;
				case 3: message.BestDistance = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(CollectedCoinBagMessage message, ProtoWriter writer)
	{
		// Each element of field 41 carries Level and Distance as fields 1 and 2.
		CheckType(message, typeof(CollectedCoinBagMessage));
		WriteInt32Field(1, message.Level, writer);
		WriteInt32Field(2, message.Distance, writer);
	}

	private static CollectedCoinBagMessage Read(CollectedCoinBagMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.Level = reader.ReadInt32(); break;
				case 2: message.Distance = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(DrivingExperienceMessage message, ProtoWriter writer)
	{
		// Each element of field 42 carries Level and TotalValue as fields 1 and 2.
		CheckType(message, typeof(DrivingExperienceMessage));
		WriteInt32Field(1, message.Level, writer);
		WriteInt32Field(2, message.TotalValue, writer);
	}

	private static DrivingExperienceMessage Read(DrivingExperienceMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.Level = reader.ReadInt32(); break;
				case 2: message.TotalValue = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(PurchasedChestMessage message, ProtoWriter writer)
	{
		// Each element of field 43 carries four ints, including ChestTimestamp as a 32-bit varint.
		CheckType(message, typeof(PurchasedChestMessage));
		WriteInt32Field(1, message.ChestIndex, writer);
		WriteInt32Field(2, message.ChestType, writer);
		WriteInt32Field(3, message.ChestState, writer);
		WriteInt32Field(4, message.ChestTimestamp, writer);
	}

	private static PurchasedChestMessage Read(PurchasedChestMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.ChestIndex = reader.ReadInt32(); break;
				case 2: message.ChestType = reader.ReadInt32(); break;
				case 3: message.ChestState = reader.ReadInt32(); break;
				case 4: message.ChestTimestamp = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(VehicleMessage message, ProtoWriter writer)
	{
		// Each element of field 44 carries eleven ints at fields 1 to 11, all written even when
		// zero.
		CheckType(message, typeof(VehicleMessage));
		WriteInt32Field(1, message.VehicleType, writer);
		WriteInt32Field(2, message.Paint, writer);
		WriteInt32Field(3, message.Wheel, writer);
		WriteInt32Field(4, message.EngineLevel, writer);
		WriteInt32Field(5, message.TireLevel, writer);
		WriteInt32Field(6, message.SuspensionLevel, writer);
		WriteInt32Field(7, message.AwdLevel, writer);
		WriteInt32Field(8, message.GearboxLevel, writer);
		WriteInt32Field(9, message.BalanceLevel, writer);
		WriteInt32Field(10, message.TurboLevel, writer);
		WriteInt32Field(11, message.FuelLevel, writer);
	}

	private static VehicleMessage Read(VehicleMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.VehicleType = reader.ReadInt32(); break;
				case 2: message.Paint = reader.ReadInt32(); break;
				case 3: message.Wheel = reader.ReadInt32(); break;
				case 4: message.EngineLevel = reader.ReadInt32(); break;
				case 5: message.TireLevel = reader.ReadInt32(); break;
				case 6: message.SuspensionLevel = reader.ReadInt32(); break;
				case 7: message.AwdLevel = reader.ReadInt32(); break;
				case 8: message.GearboxLevel = reader.ReadInt32(); break;
				case 9: message.BalanceLevel = reader.ReadInt32(); break;
				case 10: message.TurboLevel = reader.ReadInt32(); break;
				case 11: message.FuelLevel = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(UserTransferMessage message, ProtoWriter writer)
	{
		CheckType(message, typeof(UserTransferMessage));
		// UserState is nested as one length-delimited sub-message in field 1, written like a
		// single WriteSubItems element. A null UserState omits field 1. DataKey follows as field 2
		// when non-null.
		UserStateMessage state = message.UserState;
		if (state != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			SubItemToken token = ProtoWriter.StartSubItem(state, writer);
			Write(state, writer);
			ProtoWriter.EndSubItem(token, writer);
		}
		WriteStringField(2, message.DataKey, writer);
	}

	private static UserTransferMessage Read(UserTransferMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					// Any existing UserState is passed in so that repeated field-1 entries merge
					// into one object instead of replacing it.
					UserStateMessage existing = message.UserState;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// The UserStateMessage Read overload ends with Ensure, so it returns an
					// instance even for an empty sub-message. Inside the sub-item bracket it stops
					// at the nested length boundary.
					UserStateMessage state = Read(existing, reader);
					ProtoReader.EndSubItem(token, reader);
					if (state != null)
					{
						message.UserState = state;
					}
					break;
				case 2:
					string text = reader.ReadString();
					if (text != null)
					{
						message.DataKey = text;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(AuthorizationRequestMessage message, ProtoWriter writer)
	{
		// AccountType is always written, and Uid and DeviceUID only when non-null.
		CheckType(message, typeof(AuthorizationRequestMessage));
		WriteInt32Field(1, message.AccountType, writer);
		WriteStringField(2, message.Uid, writer);
		WriteStringField(3, message.DeviceUID, writer);
	}

	private static AuthorizationRequestMessage Read(AuthorizationRequestMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			string text;
			switch (field)
			{
				case 1:
					message.AccountType = reader.ReadInt32();
					break;
				case 2:
					text = reader.ReadString();
					if (text != null)
					{
						message.Uid = text;
					}
					break;
				case 3:
					text = reader.ReadString();
					if (text != null)
					{
						message.DeviceUID = text;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(LevelLeaderboardRequestMessage message, ProtoWriter writer)
	{
		// Level and LeaderbordType are always written, while the nullable Vehicle is omitted when
		// it has no value.
		CheckType(message, typeof(LevelLeaderboardRequestMessage));
		WriteInt32Field(1, message.Level, writer);
		WriteInt32Field(2, message.LeaderbordType, writer);
		WriteNullableInt32Field(3, message.Vehicle, writer);
	}

	private static LevelLeaderboardRequestMessage Read(LevelLeaderboardRequestMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.Level = reader.ReadInt32(); break;
				case 2: message.LeaderbordType = reader.ReadInt32(); break;
				case 3: message.Vehicle = reader.ReadInt32(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(RankLeaderboardRequestMessage message, ProtoWriter writer)
	{
		// Both fields are always written, so VipOnly false still appears as field 2.
		CheckType(message, typeof(RankLeaderboardRequestMessage));
		WriteInt32Field(1, message.LeaderbordType, writer);
		WriteBooleanField(2, message.VipOnly, writer);
	}

	private static RankLeaderboardRequestMessage Read(RankLeaderboardRequestMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1: message.LeaderbordType = reader.ReadInt32(); break;
				case 2: message.VipOnly = reader.ReadBoolean(); break;
				default: reader.SkipField(); break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(AuthorizationResponseMessage message, ProtoWriter writer)
	{
		// Success and UserId are always written. With a null AccessToken and a null ErrorMessage,
		// the output carries only fields 1 and 3.
		CheckType(message, typeof(AuthorizationResponseMessage));
		WriteBooleanField(1, message.Success, writer);
		WriteStringField(2, message.AccessToken, writer);
		WriteInt32Field(3, message.UserId, writer);
		WriteStringField(4, message.ErrorMessage, writer);
	}

	private static AuthorizationResponseMessage Read(AuthorizationResponseMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			string text;
			switch (field)
			{
				case 1:
					message.Success = reader.ReadBoolean();
					break;
				case 2:
					text = reader.ReadString();
					if (text != null)
					{
						message.AccessToken = text;
					}
					break;
				case 3:
					message.UserId = reader.ReadInt32();
					break;
				case 4:
					text = reader.ReadString();
					if (text != null)
					{
						message.ErrorMessage = text;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(LeaderboardResponseMessage message, ProtoWriter writer)
	{
		// CurrentUserIndex goes at field 1, followed by one field-2 sub-message per item.
		CheckType(message, typeof(LeaderboardResponseMessage));
		WriteInt32Field(1, message.CurrentUserIndex, writer);
		WriteSubItems<LeaderboardResponseItemMessage>(2, message.Items, writer, Write);
	}

	private static LeaderboardResponseMessage Read(LeaderboardResponseMessage message, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			switch (field)
			{
				case 1:
					message.CurrentUserIndex = reader.ReadInt32();
					break;
				case 2:
					// Uses the same append-or-assign handling as the UserStateMessage lists.
					List<LeaderboardResponseItemMessage> items = ReadSubItems(message.Items, reader, r => Read((LeaderboardResponseItemMessage)null, r));
					if (items != null)
					{
						message.Items = items;
					}
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}

	private static void Write(LeaderboardResponseItemMessage message, ProtoWriter writer)
	{
		// Has eight fields, with the strings omitted when null and Vehicle omitted when it has no
		// value.
		CheckType(message, typeof(LeaderboardResponseItemMessage));
		WriteInt32Field(1, message.Position, writer);
		WriteInt32Field(2, message.UserId, writer);
		WriteStringField(3, message.Country, writer);
		WriteStringField(4, message.Name, writer);
		WriteInt32Field(5, message.Rank, writer);
		WriteInt32Field(6, message.Score, writer);
		WriteBooleanField(7, message.Vip, writer);
		WriteNullableInt32Field(8, message.Vehicle, writer);
	}

	private static LeaderboardResponseItemMessage Read(LeaderboardResponseItemMessage message, ProtoReader reader)
	{
		// Runs inside one field-2 sub-message of LeaderboardResponseMessage, with each element
		// read into a new instance.
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			message = Ensure(message, reader);
			string text;
			switch (field)
			{
				case 1:
					message.Position = reader.ReadInt32();
					break;
				case 2:
					message.UserId = reader.ReadInt32();
					break;
				case 3:
					text = reader.ReadString();
					if (text != null)
					{
						message.Country = text;
					}
					break;
				case 4:
					text = reader.ReadString();
					if (text != null)
					{
						message.Name = text;
					}
					break;
				case 5:
					message.Rank = reader.ReadInt32();
					break;
				case 6:
					message.Score = reader.ReadInt32();
					break;
				case 7:
					message.Vip = reader.ReadBoolean();
					break;
				case 8:
					message.Vehicle = reader.ReadInt32();
					break;
				default:
					reader.SkipField();
					break;
			}
		}
		return Ensure(message, reader);
	}
}
