/// <summary>
/// Each level is a distinct power of two, so values can be OR-combined.
/// </summary>
public enum ELevel
{
	Battlefield = 1,
	Italy = 2,
	Jungle = 4,
	Tundra = 8,
	Downhill = 16
}
