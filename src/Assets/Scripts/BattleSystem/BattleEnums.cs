/*
 * Named integer codes for battle: hit display bit flags and a debug set, face sprite numbers, a
 * debug result flag, skill scope, command pattern and actor side.
 */
namespace BattleSystem
{
	//	hitSwitch のビット（表示側）
	public enum DamageSwitch : int
	{
		/// <summary>
		/// Powers of two, so flags can be combined: Hp | Critical is 9.
		/// </summary>
		Hp			= 1,
		Mp			= 2,
		Buff		= 4,
		Critical	= 8,
		Reflect		= 32,
		Block		= 64,
	}

	//	デバッグ用 hitSwitch
	public enum HitList : int
	{
		HP		= 1,
		MP		= 2,
		EFFECTS	= 4,
		HIT		= 8,
		MISS	= 16,
		RESI	= 32,
		BLOC	= 64,
	}

	//	unitBlockControl.SetFaceSwap の番号
	public enum FaceSpriteNumber : int
	{
		NORMAL	= -1,
		DAMAGE	= 2,
		HEAL	= 3,
	}

	//	デバッグ用 0:回復 1:ダメージ
	public enum ResultFlg : int
	{
		NONE	= 0,
		HP		= 1,
	}

	//	SkillDataSet.scope
	public enum SELECT_KIND : int
	{
		ONE		= 0,
		GROUP	= 1,
		ALL		= 2,
	}

	//	CommandInput.pattern
	public enum COMMAND_PATTERN : int
	{
		PLAYER_SINGLE	= 0,
		PLAYER_ALL		= 10,
	}

	//	InitiativeListData.side
	public enum ACTOR_CATEGORY : int
	{
		PLAYER	= 0,
		MONSTER	= 1,
	}
}
