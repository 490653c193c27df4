/// <summary>
/// Purchasable items numbered from 0, running in order to PoliceCar at 13.
/// </summary>
public enum EIAPItem
{
	ConsumableGems1 = 0,
	ConsumableGems2,
	ConsumableGems3,
	ConsumableGems4,
	ConsumableGems5,
	ConsumableGems6,

	VipSubscription,

	/// <summary>
	/// These entries are listed in a different order from the matching ESpecialOffer members, so
	/// their values cannot be converted by arithmetic.
	/// </summary>
	SpecialOfferStarterPack,
	SpecialOfferBTR,
	SpecialOfferSuperhero,
	SpecialOfferScooter,
	SpecialOfferBuggy,
	SpecialOfferQuad,
	SpecialOfferPoliceCar
}
