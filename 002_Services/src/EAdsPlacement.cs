/// <summary>
/// Ad placements numbered 0 to 3 in listed order, with GameOver as the default.
/// </summary>
public enum EAdsPlacement
{
	GameOver,
	DoubleTicketsTime,
	ChestGift,
	CommercialBreak
}
