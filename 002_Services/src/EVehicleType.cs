/// <summary>
/// Vehicle kinds, each a distinct power of two, so values can be OR-combined.
/// </summary>
public enum EVehicleType
{
	Jeep = 1,
	RallyCar = 2,
	BTR = 4,
	Quad = 8,
	PoliceCar = 16,
	Scooter = 32,
	Buggy = 64,
}
