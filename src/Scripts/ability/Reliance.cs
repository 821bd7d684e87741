/*
 * Holds a trust level and an experience total. Experience grows through AddExp, or by category
 * through AddExpType. CheckNextLevel reports the remaining amount, and a separate LevelUp call
 * raises the level by one.
 */
using System;
using System.Xml.Serialization;

[Serializable]
//! 【installDetal, install】信頼度
public class Reliance {
	public Reliance() {
		level = 1;
		exp = 0;
	}
	public Reliance(Reliance dat) {
		level = dat.level;
		exp = dat.exp;
	}
	public void Set(Reliance dat) {
		level = dat.level;
		exp = dat.exp;
	}
	//! 経験値加算
	public void AddExp( int val )
	{
		// The total is clamped to 2130706432.
		exp = exp+val > 2130706432 ? 2130706432 : exp+val;
	}
	//! Lv確認
	public int CheckLevel()
	{
		// Values above 200 are reported as 200, but LevelUp itself does not stop level from going
		// higher.
		return level < 200 ? level : 200;
	}
	//! 次のLvまでの値取得
	public int CheckNextLevel()
	{	//Lv*Lv*Lv 200*200*200=8000000
		// The threshold is 50 times level cubed, measured against total exp. At level 2 the
		// threshold is 400, so exp 150 returns 250, and any exp at or above 400 returns 0.
		return (int)UnityEngine.Mathf.Pow(level,3)*50 > exp ? (int)UnityEngine.Mathf.Pow(level,3)*50-exp : 0;
	}
	//! Lv上げ
	public int LevelUp()
	{
		return level += 1;
	}
	//! タイプ別経験値加算
	public void AddExpType(int typ, userDataSet userData, int rel)
	{
		// typ 1 to 7 choose a formula built from the game and quest difficulty fields and rel, and
		// any other typ adds nothing.
		switch(typ)
		{
		//テーブル別取得タイプ
		case 1:	//fev
			AddExp(userData.GameData.difficulty + userData.GameData.difficulty2);
			break;
		case 2:	//cln
			AddExp(userData.GameData.difficulty + userData.GameData.difficulty2 + userData.QuestData.difficulty);
			break;
		case 3:	//tub
			AddExp(userData.GameData.difficulty + userData.GameData.difficulty2);
			break;
		case 4:	//cny
			AddExp(1);
			break;
		case 5:	//lwh
			AddExp(userData.GameData.difficulty);
			break;
		case 6:	//lmg
			AddExp(userData.GameData.difficulty + rel);
			break;
		case 7:	//limit
			AddExp((userData.GameData.difficulty + userData.GameData.difficulty2 + userData.QuestData.difficulty) * 10);
			break;
		}

	}
	public int level;		//!< Lv
	public int exp;		//!< 経験値
}
