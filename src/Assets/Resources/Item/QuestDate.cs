/*
 * Full definition of one quest: identity, difficulty, reward and display fields, plus a list of
 * Floors. The methods run random encounters for a floor chosen by index. RndEncInit, RndEncTurn
 * and RndEncBattleEnd forward to that floor's RndEncRate, and RndEncCheck combines the floor's
 * block list with its rate. A floor index at or past floors.Count is ignored, or yields false.
 */
using System.Collections.Generic;
[System.Serializable]
public class QuestDataSet					// クエスト一括情報
{
	public int			id;					// クエスト固有ＩＤ
	public string		name;				// 名称
	public int			category;			// カテゴリ番号
	public int			difficulty;			// 難易度　　1:INIT	2:EASY	3:NORMAL	4:HARD	5:MASTER
	public string		comment;			// コメント
	public int			information;		// 情報　　0:公開	1:２番目の条件をクリア時　2:３番目の条件をクリア時..
	public int			reward;				// 報酬　　０クリア賞　１初クリア賞
	public List<Floors>	floors;				// 各マップの情報
	public int			clearCond;			// クリア条件
	public string		display;			// カテゴリリストに表示されるときの情報
											// clearCond　=　2 : 一組が明るいパーティーの時
											// clearCond　=　3 : さらに悪属性パーティーの時
											// clearCond　=　4 : さらに解放された時
	public bool			disposal;			// 使用できる：true　使用不可：false
	public string		image;				// 情報を選択した時に出るイメージ画像(中央付近)
	public QuestDataSet()
	{
		id = -1;
		name = string.Empty;
		category = 0;
		difficulty = 1;
		comment = string.Empty;
		information = 0;
		reward = 0;
		floors = new List<Floors>();
		clearCond = 0;
		display = string.Empty;
		disposal = true;
		image = string.Empty;
	}
	public QuestDataSet( QuestDataSet dat )
	{
		id = dat.id;
		name = dat.name;
		category = dat.category;
		difficulty = dat.difficulty;
		comment = dat.comment;
		information = dat.information;
		reward = dat.reward;
		floors = CloneObj.CloneObject( dat.floors );
		clearCond = dat.clearCond;
		display = dat.display;
		disposal = dat.disposal;
		image = dat.image;
	}

	public void Set( QuestDataSet dat )
	{
		id = dat.id;
		name = dat.name;
		category = dat.category;
		difficulty = dat.difficulty;
		comment = dat.comment;
		information = dat.information;
		reward = dat.reward;
		floors = CloneObj.CloneObject( dat.floors );
		clearCond = dat.clearCond;
		display = dat.display;
		disposal = dat.disposal;
		image = dat.image;
	}

	/// <summary>
	/// Returns true only when the block at blno reports an encounter and the floor's rate then
	/// reports a battle. CheckBattle is not evaluated when CheckEncount is false, and an flno past
	/// the last floor returns false without reading either list.
	/// </summary>
	public bool RndEncCheck( int flno, int blno )
	{
		return flno < floors.Count
			? ( floors[flno].rndEncList[blno].CheckEncount()
				? floors[flno].rndEncRate.CheckBattle()
				: false )
			: false;
	}

	/// <summary>
	/// This and the next two forwarders do nothing when flno is not below floors.Count.
	/// </summary>
	public void RndEncTurn( int flno )
	{
		if( flno < floors.Count ) {
			floors[flno].rndEncRate.Turn();
		}
	}

	public void RndEncInit( int flno )
	{
		if( flno < floors.Count ) {
			floors[flno].rndEncRate.Init();
		}
	}

	public void RndEncBattleEnd( int flno )
	{
		if( flno < floors.Count ) {
			floors[flno].rndEncRate.BattleEnd();
		}
	}
}
