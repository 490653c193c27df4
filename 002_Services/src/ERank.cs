/// <summary>
/// Ranks numbered 1 to 15, counting up from The_Elite to Newbie.
/// </summary>
public enum ERank
{
	The_Elite = 1,
	Supreme_Master,
	Legendary_Racer,
	Distinguished_Racer,
	Master_Class_Driver,
	Professional,
	Seasoned_Driver,
	Illegal_Street_Racer,
	Risk_Taker,
	Talented_Driver,
	Advanced_Beginner,
	Wannabe_Racer,
	Sunday_Driver,
	Slow_Poke,
	Newbie,
}
