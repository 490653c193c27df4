/// <summary>
/// Costume data as two enums: body parts numbered 0 to 4, and costume types numbered in declaration
/// order from NONE at 0 to Wolverine at 29.
/// </summary>
public enum ECostumePart
{
	Hat = 0,
	Head,
	Top,
	Bottom,
	Prop
}

public enum ECostumeType
{
	NONE = 0,
	/// <summary>
	/// The second argument of every attribute is a distinct power of two, doubling from 1 here to
	/// 536870912 on Wolverine. The first argument is always 0. These attribute numbers are separate
	/// from the enum's own sequential values, so reordering members changes the enum values but not
	/// the attribute numbers.
	/// </summary>
	[MultipleWordsFlagEnum(0, 1)] BatGirl,
	[MultipleWordsFlagEnum(0, 2)] Batman,
	[MultipleWordsFlagEnum(0, 4)] CaptainAmerica,
	[MultipleWordsFlagEnum(0, 8)] Chef,
	[MultipleWordsFlagEnum(0, 16)] Deadpool,
	[MultipleWordsFlagEnum(0, 32)] DefaultFemale,
	[MultipleWordsFlagEnum(0, 64)] DefaultMale,
	[MultipleWordsFlagEnum(0, 128)] Farmer,
	[MultipleWordsFlagEnum(0, 256)] FutureSoldier,
	[MultipleWordsFlagEnum(0, 512)] Gondolier,
	[MultipleWordsFlagEnum(0, 1024)] HandyMan,
	[MultipleWordsFlagEnum(0, 2048)] Hulk,
	[MultipleWordsFlagEnum(0, 4096)] IndianChief,
	[MultipleWordsFlagEnum(0, 8192)] Ironman,
	[MultipleWordsFlagEnum(0, 16384)] JohnBlock,
	[MultipleWordsFlagEnum(0, 32768)] JokerGuy,
	[MultipleWordsFlagEnum(0, 65536)] LumberJack,
	[MultipleWordsFlagEnum(0, 131072)] MadMax,
	[MultipleWordsFlagEnum(0, 262144)] Mafia,
	[MultipleWordsFlagEnum(0, 524288)] Panda,
	[MultipleWordsFlagEnum(0, 1048576)] Pope,
	[MultipleWordsFlagEnum(0, 2097152)] Predator,
	[MultipleWordsFlagEnum(0, 4194304)] Soldier,
	[MultipleWordsFlagEnum(0, 8388608)] SpecialOps,
	[MultipleWordsFlagEnum(0, 16777216)] Spiderman,
	[MultipleWordsFlagEnum(0, 33554432)] Superman,
	[MultipleWordsFlagEnum(0, 67108864)] Thor,
	[MultipleWordsFlagEnum(0, 134217728)] Unicorn,
	[MultipleWordsFlagEnum(0, 268435456)] VipCostume,
	[MultipleWordsFlagEnum(0, 536870912)] Wolverine,
}
