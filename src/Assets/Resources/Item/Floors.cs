/*
 * Per-map exploration settings for one quest floor: map, action and music file names, treasure box
 * counts, gathering and battle point counts, and random encounter data. Scalars are copied
 * directly, while the two lists go through CloneObj.CloneObject and the encounter rate is handled
 * separately.
 */
using System.Collections.Generic;
[System.Serializable]
// 探索個別マップ情報
public class Floors
{
	public string			mapName;				// マップファイル名
	public int				level;					// 難易度
	public string			actionFileName;			// アクションファイル名
	public string			backMusic;				// BGM選択ファイル
	public int				tBoxRnd;				// 宝箱の数のランダムレンジ   基本数(tBoxRank)に０からtBoxRndまでの乱数を加えた分の宝箱を配置する
	public List<int>		tBoxRank;				// 宝箱の配置数　基本数星１に対してからランダムに
	public int				mining;					// 採掘ポイント数
	public int				harvest;				// 採取ポイント数
	public int				survey;					// 調査ポイント数
	public int				battle;					// バトルポイント数
	public List<RndEncList>	rndEncList;				// ランダムエンカウント　ブロック識別情報
	public RndEncRate		rndEncRate;				// ランダムエンカウント率

	public Floors()
	{
		mapName = string.Empty;
		level = 1;
		actionFileName = string.Empty;
		backMusic = string.Empty;
		tBoxRnd = 0;
		tBoxRank = new List<int>();
		mining = -1;
		harvest = -1;
		survey = -1;
		battle = -1;
		rndEncList = new List<RndEncList>();
		rndEncRate = new RndEncRate();
	}
	public Floors( Floors dat )
	{
		mapName = dat.mapName;
		level = dat.level;
		actionFileName = dat.actionFileName;
		backMusic = dat.backMusic;
		tBoxRnd = dat.tBoxRnd;
		tBoxRank = CloneObj.CloneObject( dat.tBoxRank );
		mining = dat.mining;
		harvest = dat.harvest;
		survey = dat.survey;
		battle = dat.battle;
		rndEncList = CloneObj.CloneObject( dat.rndEncList );
		// The copy constructor builds a fresh RndEncRate, so the new floor does not share a rate
		// object with dat.
		rndEncRate = new RndEncRate( dat.rndEncRate );
	}

	public void Set( Floors dat )
	{
		mapName = dat.mapName;
		level = dat.level;
		actionFileName = dat.actionFileName;
		backMusic = dat.backMusic;
		tBoxRnd = dat.tBoxRnd;
		tBoxRank = CloneObj.CloneObject( dat.tBoxRank );
		mining = dat.mining;
		harvest = dat.harvest;
		survey = dat.survey;
		battle = dat.battle;
		rndEncList = CloneObj.CloneObject( dat.rndEncList );
		// Unlike the copy constructor, Set writes into the existing rndEncRate in place, so
		// anything else holding that rate object sees the new values.
		rndEncRate.Set( dat.rndEncRate );
	}
}
