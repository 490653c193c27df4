/// <summary>
/// Each offer has its own bit, so offers combine by OR and None (0) means none is set.
/// </summary>
public enum ESpecialOffer
{
	None = 0,
	StarterPack = 1,
	BtrOffer = 2,
	SuperheroOffer = 4,
	QuadOffer = 8,
	PoliceCarOffer = 16,
	BuggyOffer = 32,
	ScooterOffer = 64,
}
