namespace BattleSystem{
	//	DamageGroup.hitSwitch のビット
	public enum ValSwitch : int
	{
		dmgHP		= 1,
		dmgMP		= 2,
		Critical	= 4,
		Miss		= 8,
		Resist		= 16,
		Block		= 32,
		Buff		= 64,
	}
}
