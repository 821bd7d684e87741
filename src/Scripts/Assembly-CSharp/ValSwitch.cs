namespace BattleSystem{
	//	DamageGroup.hitSwitch のビット（PlayerController の hit & 1/2/4/8/32/64 に合わせる）
	public enum ValSwitch : int
	{
		dmgHP		= 1,
		dmgMP		= 2,
		Buff		= 4,
		Critical	= 8,
		Miss		= 16,
		Resist		= 32,
		Block		= 64,
	}
}
