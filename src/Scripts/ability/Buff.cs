/*
 * Keeps a list of status effects, each a BuffData with a string id, a power and a remaining count,
 * and adds, merges, ticks and queries them by id. Every addition goes through SetBuffProc. There,
 * CheckChangeID may first rewrite the incoming entry, and the entry is then either appended or
 * merged into an existing entry with the same id. TurnUpBuff ticks most entries at the end of a
 * turn, while BU019, BU020 and BU024 are ticked only through DecBuff. BuffData also maps ids to UI
 * panel names, and maps its two-letter prefix to a category index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
//! バフ
public class Buff
{
	public Buff()
	{
		data = new List<BuffData>();
	}
	public Buff(Buff dat)
	{
		data = CloneObj.CloneObject(dat.data);
	}
	public Buff(int val)
	{
		data = new List<BuffData>();
		for (int ii = 0; ii < val; ii++) {
			data.Add( new BuffData() );
		}
	}
	public void Set(Buff dat)
	{
		data = CloneObj.CloneObject(dat.data);
	}
	//! 不正に気付く値の取得
	public int CheckImproper() {
		int val = 0;
		if (data.FindIndex(a => a.id == "DE015") > -1) {
			val = 5;
		} else if (data.FindIndex(a => a.id == "DE014") > -1) {
			val = 1;
		} else if (data.FindIndex(a => a.id == "DE013") > -1) {
			val = 1;
		} else if (data.FindIndex(a => a.id == "DE011") > -1) {
			val = 4;
		} else if (data.FindIndex(a => a.id == "DE005") > -1) {
			val = 3;
		} else if (data.FindIndex(a => a.id == "DE004") > -1) {
			val = 2;
		} else if (data.FindIndex(a => a.id == "DE001") > -1) {
			val = 1;
		}
		return val;
	}
	//! バフ有るかチェック
	public bool CheckBuff()
	{
		return data.Count > 0 ? true : false;
	}
	//! Buff設定(元データは変更しない)
	public void SetBuff(BuffData dat)
	{	//被らないように加算
		// Only the fields of dat are read, and SetBuffProc builds its own BuffData, so dat is
		// never stored or altered.
		SetBuffProc(dat.id,dat.power,dat.remain);
	}
	//! Buff設定
	public void SetBuff(string sid, int pow, int rem)
	{	//被らないように加算
		SetBuffProc(sid,pow,rem);
	}
	//! IDが入れ違ったりする場合のチェック
	public void CheckChangeID(BuffData bd)
	{
		// Only DE004 is handled. If a DE004 entry already exists, the incoming entry becomes DE005
		// with the stronger of the two power/remain pairs (ties go to the incoming one), and the
		// old DE004 entry is removed. Example: stored 3/2 and incoming 5/4 give an incoming DE005
		// 5/4. Any other id, or a first DE004, passes through unchanged.
		switch(bd.id)
		{
		case "DE004":	//下方なら
			//上方ならを検索
			int ii;
			if((ii = data.FindIndex(a => a.id == bd.id)) > -1)
			{	//下方より上方の方が上 && 下方の上方より上方の方が上なら
				if (bd.power < data[ii].power)
					{ bd.Set("DE005", data[ii].power, data[ii].remain); }
				else	//それ以外は下方の上方を入れる
					{ bd.Set("DE005", bd.power, bd.remain); }
				//上方下方は共存不可なので消す
				data.RemoveAt(ii);
			}
			break;
		}
	}
	//! Buff設定(Set処理)
	public void SetBuffProc(string sid, int pow, int rem)
	{	//被らないように加算
		BuffData bb = new BuffData(sid, pow, rem);
		// This must run before the lookup, so that both the lookup and the stored entry use the
		// possibly rewritten id.
		CheckChangeID(bb);
		int ii;
		// A matching id is merged rather than duplicated. A stronger power replaces both power and
		// remain, an equal power only extends a longer remain, and anything else changes nothing.
		// Example: stored 3/2 becomes 3/5 after an incoming 3/5, and an incoming 2/9 is ignored.
		if((ii = data.FindIndex(a => a.id == bb.id)) == -1)
		{	//なかった場合追加
			BuffData bd = new BuffData(bb);
			// The list holds at most 12 entries. When it is full, index 0, the earliest entry
			// appended, is dropped first. Merges update entries in place and never reorder the
			// list.
			if (data.Count >= 12)
				{ data.RemoveAt(0); }
			data.Add(bd);
		} else if(data[ii].power < pow) {	//効力が高い場合
			//効力と日数を入れ替え
			data[ii].power = pow;
			data[ii].remain = rem;
		} else if(data[ii].power == pow && data[ii].remain < rem) {	//同じ効力で期間が長い場合
			//日数を入れ替え
			data[ii].remain = rem;
		}
	}
	//! 壁減少
	public int SubWall(int dam)
	{	//ダメージから壁を減らし残ったら返し、壁を破壊したらBuff削除
		// The BU012 entry's remain serves as the wall's pool, and its power is kept equal to it.
		// With remain 10, damage 4 leaves remain 6 and returns 0. Damage 15 removes the entry and
		// returns 5, and damage 10 removes it and returns 0. Without a BU012 entry the damage is
		// returned unchanged.
		BuffData bd;
		int val = dam;
		if((bd = data.Find(a => a.id == "BU012")) != null)
		{	//壁がダメージより大きい場合
			if(dam < bd.remain)
			{	//壁を減らす
				bd.remain -= dam;
				bd.power = bd.remain;	//残りが変わるのはパワーが変わるのと同じ
				val = 0;
			} else {	//ダメージがが壁より大きい場合
				//ダメージを減らす
				val = dam - bd.remain;
				//壁無効BuffRemoveAll
				data.RemoveAll(a => a.id == "BU012");
			}
		}
		return val;
	}
	//! 減少なし時消耗以外処理
	public bool DecBuff(string eid)
	{
		// Only BU019, BU020 and BU024 are handled, and any other id returns false. For these ids,
		// remain drops by one. The result is true while remain stays above 0 or equals -1.
		// Otherwise the entry is removed and false is returned, which is also the result when the
		// entry is absent.
		bool und = false;
		BuffData bd;
		switch (eid) {
		//日数によるBuff
		case "BU019":		//クリティカルUP
		case "BU020":		//ミスUP
		case "BU024":		//リジェネレイション
			if((bd = data.Find(a => a.id == eid)) != null)
			{
				bd.DecRemain();
				if(bd.CheckRemain() )
					{ und = true; }
				else
					//データがあり日数が減った結果0ならデータ消去
					data.RemoveAll(a => a.id == eid);
			}
			break;
		}

		return und;
	}
	//! Buff解除
	public bool DelBuff(string eid)
	{
		return data.RemoveAll(a => a.id == eid)>0 ? true : false;
	}
	//! 死亡復帰以外Buff解除
	public void DelDeath()
	{
		//死亡復帰以外Buff解除
		data.RemoveAll(a => a.id != "BU016" && a.id != "BU017");
	}
	//! ターン終了Buff更新処理(rmflg==trueでremainが0になったデタラメを無くす)
	public void TurnUpBuff(bool rmflg)
	{	//ターン終了時に引かれるBuff
		// The three ids that DecBuff handles are skipped here. Every other entry loses one remain,
		// stopping at 0, and -1 entries stay unchanged. With rmflg false, entries that reached 0
		// remain in the list.
		for (int ii = 0; ii < data.Count; ii++) {
			switch (data[ii].id) {
			//日数によるBuff
			case "BU019":		//クリティカルUP
			case "BU020":		//ミスUP
			case "BU024":		//リジェネレイション
				break;
			default:			//日数が減るBuff
				data[ii].DecRemain();
				break;
			}
		}
		//日数が0になるデタラメを無くす
		if (rmflg)
			{ data.RemoveAll(a => a.remain == 0); }
	}
	//! 属性攻撃支援バフ値の取得
	public int CheckAttSupport(int atr)
	{
		// atr 0 to 5 selects PA024 to PA029 in that order. Any other atr, or a missing entry,
		// yields 0, and only the first matching entry's power is returned.
		int ii = -1;
		switch(atr)
		{
		case 0:		//無
			ii = data.FindIndex(a => a.id == "PA024");
			break;
		case 1:		//火
			ii = data.FindIndex(a => a.id == "PA025");
			break;
		case 2:		//水
			ii = data.FindIndex(a => a.id == "PA026");
			break;
		case 3:		//風
			ii = data.FindIndex(a => a.id == "PA027");
			break;
		case 4:		//光
			ii = data.FindIndex(a => a.id == "PA028");
			break;
		case 5:		//闇
			ii = data.FindIndex(a => a.id == "PA029");
			break;
		}
		return ii != -1 ? data[ii].power : 0;
	}
	//! 属性防御支援バフ値の取得
	public int CheckDefSupport(int atr)
	{
		// Uses the same scheme as CheckAttSupport, with PA018 to PA023 for atr 0 to 5.
		int ii = -1;
		switch(atr)
		{
		case 0:		//無
			ii = data.FindIndex(a => a.id == "PA018");
			break;
		case 1:		//火
			ii = data.FindIndex(a => a.id == "PA019");
			break;
		case 2:		//水
			ii = data.FindIndex(a => a.id == "PA020");
			break;
		case 3:		//風
			ii = data.FindIndex(a => a.id == "PA021");
			break;
		case 4:		//光
			ii = data.FindIndex(a => a.id == "PA022");
			break;
		case 5:		//闇
			ii = data.FindIndex(a => a.id == "PA023");
			break;
		}
		return ii != -1 ? data[ii].power : 0;
	}
	//! 各バフ値の取得
	public int CheckBuff(string sid)
	{
		// Returns 0 both when sid is absent and when its power is 0, and FindBuff tells these two
		// cases apart.
		int ii = -1;
		ii = data.FindIndex(a => a.id == sid);
		return ii != -1 ? data[ii].power : 0;
	}
	//! 各バフがあるかチェック
	public bool FindBuff(string sid)
	{
		return data.FindIndex(a => a.id == sid) > -1 ? true : false;
	}
	//! Buffをクリア
	public void Clear()
	{
		data.Clear();
	}

	public List<BuffData> data;		//!< バフデータ
}

[Serializable]
//! バフデータ
public class BuffData
{
	public BuffData()
	{
		id = string.Empty;
		power = 0;
		remain = 0;
	}
	public BuffData(BuffData dat)
	{
		id = dat.id;
		power = dat.power;
		remain = dat.remain;
	}
	public BuffData(string sid, int pow, int rem)
	{
		id = sid;
		power = pow;
		remain = rem;
	}
	//! 現在のデータを設定
	public void Set(BuffData dat)
	{
		id = dat.id;
		power = dat.power;
		remain = dat.remain;
	}
	//! 現在のデータを設定
	public void Set(string sid, int pow, int rem)
	{
		id = sid;
		power = pow;
		remain = rem;
	}
	//! スキル攻撃Buff毎のUI説明対応のスキルパネル名獲得
	public string getPanelName()
	{
		// Several ids share one panel name. Any id not listed returns null, so callers must handle
		// null.
		string val = null;
		switch(id)
		{
		case "BU027":	case "BU028":
			val = "sk00_000";	//大スキル
			break;

		case "DE024":
			val = "sk00_010";
			break;
		case "DE025":
			val = "sk00_020";
			break;
		case "DE026":
			val = "sk00_030";
			break;
		case "DE027":
			val = "sk00_040";
			break;
		case "DE028":
			val = "sk00_050";
			break;
		case "BU029":
			val = "sk02_140";
			break;
		case "BU022":	case "BU026":	case "BU057":
			val = "sk12_000";	//クリーンヒット
			break;
		case "BU018":
			val = "sk13_000";
			break;
		case "BU055":
			val = "sk14_000";
			break;
		case "BU015":	case "BU054":
			val = "sk15_000";
			break;
		case "BU059":
			val = "sk16_000";
			break;
		case "BU025":	case "BU058":
			val = "sk17_000";
			break;
		case "BU001":	case "BU056":
			val = "sk18_000";
			break;
		case "BU019":	case "BU031":
			val = "sk19_000";
			break;
		case "BU020":	case "BU030":
			val = "sk20_000";
			break;
		case "BU024":
			val = "sk21_000";
			break;
		case "BU032":
			val = "sk22_000";
			break;
		case "BU007":
			val = "sk23_000";
			break;
		case "BU008":
			val = "sk24_000";
			break;
		case "BU011":
			val = "sk25_000";	//ヒットアブソーブ
			break;
		case "BU060":
			val = "sk25_010";	//ハードアブソーブ
			break;
		case "BU005":
			val = "sk26_000";
			break;
		case "BU006":
			val = "sk27_000";
			break;
		case "BU016":	case "BU017":
			val = "sk31_000";
			break;
		case "BU003":
			val = "sk32_000";
			break;
		case "BU004":
			val = "sk33_000";
			break;
		case "BU013":
			val = "sk35_000";
			break;
		case "BU014":
			val = "sk36_000";	//エンゲージ
			break;
		case "BU040":
			val = "sk37_000";	//全属性
			break;
		case "BU023":	case "BU041":
			val = "sk37_010";
			break;
		case "BU042":
			val = "sk37_020";
			break;
		case "BU043":
			val = "sk37_030";
			break;
		case "BU044":
			val = "sk37_040";
			break;
		case "BU045":
			val = "sk37_050";
			break;
		case "BU012":	case "BU034":	case "BU047":
			val = "sk38_000";	//壁
			break;
		case "BU035":	case "BU048":
			val = "sk38_010";
			break;
		case "BU036":	case "BU049":
			val = "sk38_020";
			break;
		case "BU037":	case "BU050":
			val = "sk38_030";
			break;
		case "BU038":	case "BU051":
			val = "sk38_040";
			break;
		case "BU039":	case "BU052":
			val = "sk38_050";
			break;
		case "BU053":
			val = "sk38_060";
			break;

		case "DE001":
			val = "sk60_000";	//攻撃デバフ
			break;
		case "DE002":
			val = "sk60_010";	//弱体化
			break;
		case "DE003":
			val = "sk61_000";
			break;
		case "DE004":
			val = "sk62_000";
			break;
		case "DE005":
			val = "sk62_010";
			break;
		case "DE006":
			val = "sk63_000";
			break;
		case "DE007":
			val = "sk64_000";
			break;
		case "DE008":	case "DE031":
			val = "sk65_000";
			break;
		case "DE009":
			val = "sk66_000";
			break;
		case "DE010":
			val = "sk67_000";
			break;
		case "DE011":	case "DE012":
			val = "sk69_000";
			break;
		case "DE013":
			val = "sk69_010";	//バッド破損
			break;
		case "DE014":	case "DE030":
			val = "sk70_000";	//呪詛（黒呪詛）
			break;
		case "DE015":
			val = "sk71_000";	//呪詛（赤呪詛）
			break;
		case "DE017":
			val = "sk72_000";
			break;
		case "DE016":	case "DE022":
			val = "sk73_000";
			break;
		case "DE023":
			val = "sk74_000";
			break;
		}

		return val;
	}
	//! ID取得
	public int CheckID()
	{
		// Returns the index of the id's first two characters in this list, for example 7 for a
		// "BU" id, 3 for "DE", and -1 for an unknown prefix. An id shorter than two characters
		// makes Substring throw.
		List<string> list = new List<string>() {"WE", "ST", "KI", "DE", "AT", "RE", "CU", "BU", "PA", "OT"};
		return list.FindIndex(a => {return a == id.Substring(0, 2);});
	}
	//! 残りセット
	public void SetRemain(int val)
	{	//設定
		remain = val;
	}
	//! 残り減少
	public bool DecRemain()
	{
		// Values at 0 or below are never decremented, and CheckRemain counts -1 as active, so an
		// entry with remain -1 never expires through ticking.
		if(remain > 0)
		{	//減少
			remain--;
		}
		return CheckRemain();
	}
	//! 残りチェック
	public bool CheckRemain()
	{
		return ((remain > 0) || (remain == -1)) ? true : false;
	}
	public string id;		//!< ID情報
	public int power;		//!< 効力情報
	public int remain;		//!< 残り情報
}
