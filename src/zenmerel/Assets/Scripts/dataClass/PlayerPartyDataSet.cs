using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPartyDataSet
{
	public List<int>	member;		// キャラ番号　0～5:編成 6～:控え -1:なし
	public LimitBreak	limitBreak;	// リミットブレイク

	public	PlayerPartyDataSet()
	{
		member		= new List<int>();
		for (int ii = 0; ii < 21; ii++) {
			member.Add(-1);
		}
		limitBreak	= new LimitBreak();
	}

	// キャラデータ
	List<CharaDataSet> charadat	{
		get	{ return gameDatas.Instance.userData.CharaData; }
	}

	/**
	 * 位置にキャラを置く：元の場所とは入れ替え、外れたキャラは控えへ
	 */
	public void	SetMember(int no, int chara)
	{
		int old = member[no];
		int wkidx = chara != -1 ? member.IndexOf(chara) : -1;
		if (wkidx != -1) {
			member[wkidx] = old;
		} else if (old != -1) {
			int empty = member.FindIndex(6, a => a == -1);
			if (empty != -1) {
				member[empty] = old;
			}
		}
		member[no] = chara;
	}

	/**
	 * 位置の入れ替え
	 */
	public void	ChangeMember(int no1, int no2)
	{
		int wk = member[no1];
		member[no1] = member[no2];
		member[no2] = wk;
	}

	/**
	 * 生きている編成メンバーから一人
	 */
	public int	GetAIRnd(int scp)
	{
		List<int> wklst = new List<int>();
		for (int ii = 0; ii < 6; ii++) {
			CharaDataSet cd = GetChara(ii);
			if (cd != null && !cd.Death) {
				wklst.Add(ii);
			}
		}
		return wklst.Count > 0 ? wklst[UnityEngine.Random.Range(0, wklst.Count)] : -1;
	}

	/**
	 * 位置のキャラ
	 */
	public CharaDataSet	GetChara(int no)
	{
		return no >= 0 && no < member.Count && member[no] != -1 ? charadat[member[no]] : null;
	}
}
