/*
 * Holds one skill's definition and battle counters, and turns them into numbers the battle code
 * uses. Scope and display codes are combined into a flag word of powers of two. Effects are looked
 * up by string id to give passive stat bonuses, buff records, repair power and passive values that
 * depend on the slot, mostly as power + growth × level. Level-up costs and charge and recast
 * counters, which count down to zero and gate CheckUse, complete the class. The copy constructor
 * and Set duplicate every field, cloning the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

[Serializable]
public class SkillDataSet{

	//==============================
	// ※列挙データ　ScopeDisp
	// １０進数を２進数にしたときの桁上がり数を利用するため
	// ２のべき乗の値を設定しています
	//==============================
	public enum ScopeDisp : int{
		/// <summary>
		/// Each member is a single bit, so ChangeScopeDisp can OR them into one word and callers
		/// can test each bit on its own; オーバーキル is bit 12 and ランダム is bit 16.
		/// </summary>
		単体=1,
		グループ=2,
		全体=4,
		陣営=8,
		味方=16,
		敵=32,
		除自=64,
		本人=128,
		個別=256,
		範囲=512,
		オーバーキル=4096,
		ランダム=4096*16
	};
	//==============================
	// ※列挙データ　ScopeDisp END
	//==============================


	// 定義
	public int				id;								// 識別コード
	public string			name;							// 名称
	public int				characters;						// キャラクターＩＤ
	public int				category;						// 技の種別

	/// <summary>
	/// CheckSkillType maps 0–1 to 0 and 2–3 to 1; DamageListData.CheckHit returns 1 for types 2 and
	/// 3 without reading the record.
	/// </summary>
	public int				type;							// 種別
	public int				attribute;						// 属性
	public int				classification;					// 分類
	/// <summary>
	/// Feeds every power + growth × level formula; at 0 the passive setters add nothing.
	/// </summary>
	public int				level;							// 現在のレベル
	public int				maxLevel;						// 最大レベル
	public int				usePoint;						// 使うポイントの量
	public Movement			movement;						// 移動
	public int				useMP;							// 発動に消費するＭＰ
	public int				growthMP;						// ＭＰの消費量の係数
	public int				maximum;						// 限界
	public int				penLevel;						// 貫通レベル
	/// <summary>
	/// ChangeScopeDisp reads codes 0–11; any other value gives no target bits.
	/// </summary>
	public int				scope;							// うり前の有効範囲
	public int				range;							// 攻撃する側から見たポジションディス
	public int				hit;							// 命中の係数
	/// <summary>
	/// ChangeScopeDisp and CheckOverKill read codes 0–3.
	/// </summary>
	public int				display;						// 表示範囲
	/// <summary>
	/// RecastDec and ChargeDec count these down to 0, and RecastSet and ChargeSet reload them from
	/// the Basic fields.
	/// </summary>
	public int				recast;							// クールダウンターン
	public int				recastBasic;					// クールダウンターン基本数
	public int				charge;							// チャージターン
	public int				chargeBasic;					// チャージターン基本数
	public List<SkillEffect>effect;							// 効果
	public List<Premise>	premise;						// 発動条件
	public string			extendPremise;					// 拡張発動条件
	public int				displayTarget;					// 見た目--------------------------
	public List<int>		displayEffect;					// 見た目
	public List<string>		displaySound;					// 音
	public List<string>		icon;							// アイコン
	public List<string>		voice;							// 声
	public string			comment;						// 解説

	// コンストラクタ
	public SkillDataSet(){
		// id and characters start at -1 as unset. The lists start empty, not null, so the effect
		// lookups below can run on a new instance.
		id				= -1;				// 識別コード
		name			= string.Empty;		// 名称
		characters		= -1;				// キャラクターＩＤ
		category		= 0;

		type			= 0;				// 種別
		attribute		= 0;				// 属性
		classification	= 0;				// 分類
		level			= 0;				// 現在のレベル
		maxLevel		= 0;				// 最大レベル
		usePoint		= 0;				// 使うポイントの量
		movement		= new Movement();	// 移動
		useMP			= 0;				// 発動に消費するＭＰ
		growthMP		= 0;				// ＭＰの消費量の係数
		maximum			= 0;				// 限界
		penLevel		= 0;				// 貫通レベル
		scope			= 0;				// うり前の有効範囲
		range			= 0;				// 攻撃する側から見たポジションディス
		hit				= 0;				// 命中の係数
		display			= 0;				// 表示範囲
		recast			= 0;				// クールダウンターン
		recastBasic		= 0;				// クールダウンターン基本数
		charge			= 0;				// チャージターン
		chargeBasic		= 0;				// チャージターン基本数
		effect			= new List<SkillEffect>();	// 効果
		premise			= new List<Premise>();		// 発動条件
		extendPremise	= string.Empty;		// 拡張発動条件
		displayTarget	= 0;				// 見た目--------------------------
		displayEffect	= new List<int>();			// 見た目
		displaySound	= new List<string>();		// 音
		icon			= new List<string>();		// アイコン
		voice			= new List<string>();		// 声
		comment			= string.Empty;		// 解説
	}

	// コンストラクタ
	public SkillDataSet( SkillDataSet dat ){
		id				= dat.id;
		name			= dat.name;
		characters		= dat.characters;
		category		= dat.category;

		type			= dat.type;
		attribute		= dat.attribute;
		classification	= dat.classification;
		level			= dat.level;
		maxLevel		= dat.maxLevel;
		usePoint		= dat.usePoint;
		// movement gets a new Movement built from dat's, and the lists go through
		// CloneObj.CloneObject, so this instance does not hold dat's Movement object.
		movement		= new Movement( dat.movement );
		useMP			= dat.useMP;
		growthMP		= dat.growthMP;
		maximum			= dat.maximum;
		penLevel		= dat.penLevel;
		scope			= dat.scope;
		range			= dat.range;
		hit				= dat.hit;
		display			= dat.display;
		recast			= dat.recast;
		recastBasic		= dat.recastBasic;
		charge			= dat.charge;
		chargeBasic		= dat.chargeBasic;
		effect			= CloneObj.CloneObject( dat.effect );
		premise			= CloneObj.CloneObject( dat.premise );
		extendPremise	= dat.extendPremise;
		displayTarget	= dat.displayTarget;
		displayEffect	= CloneObj.CloneObject( dat.displayEffect );
		displaySound	= CloneObj.CloneObject( dat.displaySound );
		icon			= CloneObj.CloneObject( dat.icon );
		voice			= CloneObj.CloneObject( dat.voice );
		comment			= dat.comment;
	}
	//========================================
	// Set
	// 全データ転写
	//========================================
	public void	Set( SkillDataSet dat ){
		id				= dat.id;
		name			= dat.name;
		characters		= dat.characters;
		category		= dat.category;

		type			= dat.type;
		attribute		= dat.attribute;
		classification	= dat.classification;
		level			= dat.level;
		maxLevel		= dat.maxLevel;
		usePoint		= dat.usePoint;
		// Unlike the copy constructor, Set writes into this instance's existing Movement; the
		// lists are still replaced by the CloneObject results.
		movement.Set( dat.movement );
		useMP			= dat.useMP;
		growthMP		= dat.growthMP;
		maximum			= dat.maximum;
		penLevel		= dat.penLevel;
		scope			= dat.scope;
		range			= dat.range;
		hit				= dat.hit;
		display			= dat.display;
		recast			= dat.recast;
		recastBasic		= dat.recastBasic;
		charge			= dat.charge;
		chargeBasic		= dat.chargeBasic;
		effect			= CloneObj.CloneObject( dat.effect );
		premise			= CloneObj.CloneObject( dat.premise );
		extendPremise	= dat.extendPremise;
		displayTarget	= dat.displayTarget;
		displayEffect	= CloneObj.CloneObject( dat.displayEffect );
		displaySound	= CloneObj.CloneObject( dat.displaySound );
		icon			= CloneObj.CloneObject( dat.icon );
		voice			= CloneObj.CloneObject( dat.voice );
		comment			= dat.comment;
	}

	//==============================
	// ChangeScopeDisp
	// Scope=>Disp変換
	//==============================
	public	int ChangeScopeDisp()
	{
		// sc stays 0 when scope is outside 0–11, and the display bits are then added to 0.
		int		sc = 0;

		// Example: scope 1 with display 0 gives 敵 32 | グループ 2 = 34; the 単体 bit is clear, so 範囲 512
		// is added for 546. Scope 4 with display 1 gives 128|16|1 = 145, plus 個別 256 and オーバーキル
		// 4096, for 4497.
		switch( scope ) {
		case 0:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.単体;
			break;
		case 1:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.グループ;
			break;
		case 2:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.全体;
			break;
		case 3:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.陣営;
			break;
		case 4:
			sc = (int)ScopeDisp.本人 | (int)ScopeDisp.味方 | (int)ScopeDisp.単体;
			break;
		case 5:
			sc = (int)ScopeDisp.味方 | (int)ScopeDisp.単体;
			break;
		case 6:
			sc = (int)ScopeDisp.味方 | (int)ScopeDisp.グループ;
			break;
		case 7:
			sc = (int)ScopeDisp.味方 | (int)ScopeDisp.全体;
			break;
		case 8:
			sc = (int)ScopeDisp.味方 | (int)ScopeDisp.陣営;
			break;
		case 9:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.味方 | (int)ScopeDisp.全体;
			break;
		case 10:
			sc = (int)ScopeDisp.敵 | (int)ScopeDisp.味方 | (int)ScopeDisp.陣営;
			break;
		case 11:
			sc = (int)ScopeDisp.除自 | (int)ScopeDisp.敵 | (int)ScopeDisp.味方 | (int)ScopeDisp.陣営;
			break;
		}

		// Only display 0 chooses between 範囲 and 個別, using the 単体 bit. Displays 1–3 always add 個別,
		// and any other display adds nothing.
		switch( display ) {
		case 0:
			if( ( sc & (int)ScopeDisp.単体 ) == 0x00 ){
				sc |= (int)ScopeDisp.範囲;	// 範囲
			} else {
				sc |= (int)ScopeDisp.個別;	// 個別
			}
			break;
		case 1:
			sc |= (int)ScopeDisp.個別 | (int)ScopeDisp.オーバーキル;	// オーバーキル | 個別
			break;
		case 2:
			sc |= (int)ScopeDisp.個別 | (int)ScopeDisp.ランダム;	// ランダム | 個別
			break;
		case 3:
			sc |= (int)ScopeDisp.個別 | (int)ScopeDisp.オーバーキル | (int)ScopeDisp.ランダム;	// ランダム | オーバーキル | 個別
			break;
		}
		return sc;
	}

	//==============================
	//	CheckOverKill() 
	//==============================
	public	bool	CheckOverKill()
	{
		// True for the same displays that make ChangeScopeDisp set the オーバーキル bit.
		return display == 1 || display == 3 ? true : false;
	}

	//==============================
	//	CheckSkillType() 
	//==============================
	public	int		CheckSkillType()
	{
		// Maps 0–1 to 0 and 2–3 to 1; every other value, negatives included, gives 2.
		return type == 0 || type == 1 ? 0 : type == 2 || type == 3 ? 1 : 2;
	}

	//==============================
	//	CheckSupportSkill(string st) 
	//==============================
	public	int		CheckSupportSkill( string st )
	{
		int		skl = -1;

		switch( st ) {
		case "ST001":
			// Only "ST001" is handled: the whole part of the square root of level, plus one. For
			// example, level 5 gives sqrt ≈ 2.24, then 2, then 3; level 0 gives 1. Any other id
			// returns -1.
			skl = (int)Mathf.Sqrt( level ) + 1;
			break;
		}

		return skl;
	}
#region パッシブ設定
	//==========================================
	// SetStatusPassiveHpMax( AbilityData dat )
	//==========================================
	public	void	SetStatusPassiveHpMax( AbilityData dat )
	{
		// Each passive setter acts only when level is above zero. It adds power + growth × level
		// for every effect with its id, so duplicate entries stack; power 10, growth 2 and level 3
		// add 16. PA001 through PA009 below follow the same pattern, each for a different stat.
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA001" ){
					dat.hp.AddMax( se.power + se.growth * level );
				}
			}
		}
	}
	//==========================================
	// SetStatusPassiveMpMax( AbilityData dat )
	//==========================================
	public	void	SetStatusPassiveMpMax( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA002" ){
					dat.mp.AddMax( se.power + se.growth * level );
				}
			}
		}
	}
	//==========================================
	// SetStatusPassiveSpMax
	//==========================================
	public	void	SetStatusPassiveSpMax( SoulPoint dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA003" ){
					dat.AddMax( se.power + se.growth * level );
				}
			}
		}
	}

	//==========================================
	// SetStatusPassivePow
	//==========================================
	public	void	SetStatusPassivePow( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA004" ){
					dat.AddPow( se.power + se.growth * level );
				}
			}
		}
	}
	//==========================================
	// SetStatusPassiveDef
	//==========================================
	public	void	SetStatusPassiveDef( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA005" ){
					dat.AddDef( se.power + se.growth * level );
				}
			}
		}
	}

	//==========================================
	// SetStatusPassiveAgi
	//==========================================
	public	void	SetStatusPassiveAgi( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA006" ){
					dat.AddAgi( se.power + se.growth * level );
				}
			}
		}
	}

	//==========================================
	// SetStatusPassiveTec
	//==========================================
	public	void	SetStatusPassiveTec( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA007" ){
					dat.AddTec( se.power + se.growth * level );
				}
			}
		}
	}

	//==========================================
	// SetStatusPassiveMnd
	//==========================================
	public	void	SetStatusPassiveMnd( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA008" ){
					dat.AddMnd( se.power + se.growth * level );
				}
			}
		}
	}

	//==========================================
	// SetStatusPassiveShe
	//==========================================
	public	void	SetStatusPassiveShe( AbilityData dat )
	{
		if( level > 0 ){
			foreach( SkillEffect se in effect ){
				if( se.id == "PA009" ){
					dat.AddShe( se.power + se.growth * level );
				}
			}
		}
	}
#endregion
	//==========================================
	// int		GetEffectPower( string eid )
	//==========================================
	public	int		GetEffectPower( string eid )
	{
		int		pow = -1;
		SkillEffect		se = null;

		// The first effect with a matching id is used, with its power from SkillEffect.GetPower at
		// the current level; -1 when there is no such effect.
		if( ( se = effect.Find( a => a.id == eid ) ) != null ){
			pow = se.GetPower( level );
		}

		return pow;
	}

	//==========================================
	// バフチェック関数
	//------------------------------------------
	// bool CheckEffect( string eid )
	//==========================================
	public	bool CheckEffect( string eid )
	{
		SkillEffect		se = effect.Find(a => a.id == eid );
		return se != null ? true : false;
	}

	//==========================================
	// バフデータ取得
	//==========================================
	public	BuffData	GetBuffData( string eid )
	{
		// bd starts as a new BuffData and is returned even when eid is not handled below, leaving
		// it as constructed; callers therefore check id, as GetBuffDatas does.
		BuffData			bd = new BuffData();
		SkillEffect	tmp = null;
		SkillEffect	rem = null;

		PlayerPartyDataSet	ud = gameDatas.Instance.userData.PlayerPartyData;
		BuffData			bft = new BuffData();
		BuffData			bftid = null;
		Debug.Log( "******************** GetBuffData("+eid+")" );
		// When there is a BU010 effect, bftid is built with GetPower(level)/10 (integer division)
		// as its third argument. Only bftid.remain is read below, and it replaces the default turn
		// count for most buff kinds.
		if( ( rem = effect.Find(b => b.id == "BU010" ) ) != null ){
			bftid = new BuffData( rem.id, rem.power, rem.GetPower( level )/10 );
		}

		if( ( tmp = effect.Find(a => a.id == eid ) ) != null ){
			switch( eid ){
			case "BU001":	// かばう
				bd.power = tmp.power;
				// The turn count comes from a BU002 effect when there is one, otherwise from
				// BU010, otherwise 1.
				if( ( rem = effect.Find( b => b.id == "BU002" ) ) != null ){
					bd.remain = rem.GetPower( level );
				} else {
					bd.remain = ( bftid == null ) ? 1 : bftid.remain;
				}
				bd.id = eid;
				break;
			case "BU003":	// 攻撃反射
			case "BU004":	// カウンター
			case "BU013":	// 命中率――
			case "BU014":	// 回避――
			case "BU015":	// 回避――
			case "BU030":	// 回避――
			case "BU031":	// 回避――
			case "BU032":	// 回避――

				bd.power = tmp.power;
				// By default the turn count is this effect's own power scaled by level; BU010
				// replaces it.
				bd.remain = ( bftid == null ) ? tmp.GetPower( level ) : bftid.remain;
				bd.id = eid;
				break;

			case "BU005":	// 毒状態
			case "BU006":	// スリップ(被ダメージ率)
			case "BU007":	// スリップ(固定ダメージ)
			case "BU008":	// スリップ(固定回復)
			case "BU011":	// ゴーレム
			case "BU026":	// バーニング

				bd.power = tmp.power;
				// 10 turns unless BU010 is present; power is the base power without level scaling.
				bd.remain = ( bftid == null ) ? 10 : bftid.remain;
				bd.id = eid;
				break;
			case "BU009":	// 戦闘不能
				bd.power = 0;
				bd.remain = 0;
				bd.id = eid;
				break;

			case "BU012":	// スキルゼロ
				bd.power = tmp.GetPower( level );
				bd.remain = tmp.GetPower( level );
				bd.id = eid;
				break;

			case "BU016":	//　味方固有
				bd.power = tmp.power;
				bd.remain = ( bftid == null ) ? tmp.GetPower( level ) : bftid.remain;
				bd.id = eid;
				break;

			case "BU017":	//　クリティカル判定下げ
				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 10 : bftid.remain;
				bd.id = eid;
				break;

			case "BU018":	//　見切り
				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 5 : bftid.remain;
				bd.id = eid;
				break;

			case "BU019":	// 能力反映(攻撃力)
			case "BU020":	// 能力反映(防御力)
			case "BU024":	// 能力反映(回避)
			case "BU025":	// 能力反映(回避)

				bd.power = tmp.power;
				// These four ignore BU010 and use a tenth of the level-scaled power, with integer
				// division, as the turn count.
				bd.remain = tmp.GetPower( level )/10;
				bd.id = eid;
				break;

			case "BU021":	// 復活
				bd.power = tmp.power;
				bd.remain = 1;
				bd.id = eid;
				break;

			case "BU022":	// 回生
				bd.power = tmp.GetPower( level );
				// Always 2 turns, whether or not BU010 is present.
				bd.remain = 2;
				bd.id = eid;
				break;

			case "BU023":	// 封印
				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 10 : bftid.remain;
				bd.id = eid;
				break;

			case "BU027":	//　絶命
			case "BU028":	//　瀕死
			case "BU029":	//　運命

				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 5 : bftid.remain;
				bd.id = eid;
				break;

			case "BU034":	//　呪撃
			case "BU035":	//　鋭撃
			case "BU036":	//　水滅撃
			case "BU037":	//　火炎撃
			case "BU038":	//　樹連撃
			case "BU039":	//　風塵撃
			case "BU040":	//　地晶撃
			case "BU041":	//　剛電撃
			case "BU042":	//　雷纏撃
			case "BU043":	//　月闇撃
			case "BU044":	//　陽光撃
			case "BU045":	//　光弾撃
			case "BU046":	//　闇侵撃
			case "BU047":	//　命冥撃
			case "BU048":	//　咆哮撃
			case "BU049":	//　氷瀑撃
			case "BU050":	//　連華撃
			case "BU051":	//　火弾撃
			case "BU052":	//　砂塵撃
			case "BU053":	//　流砕撃

				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 10 : bftid.remain;
				bd.id = eid;
				break;

			case "BU054":	//　呪文反射
			case "BU055":	//　十架封殺、
			case "BU056":	//　火影封殺
			case "BU057":	//　水滝封殺
			case "BU058":	//　砂塵封殺
			case "BU059":	//　風刹封殺
			case "BU060":	//　地晶封殺

				bd.power = tmp.GetPower( level );
				bd.remain = ( bftid == null ) ? 5 : bftid.remain;
				bd.id = eid;
				break;
			}
		}
		// bd is never null here; the check only picks which log line to write.
		if( bd != null && bd.id != string.Empty ){
			Debug.Log( "bd.id = " + bd.id );	
		} else {
			Debug.Log( "bd.id = null" );	
		}
		return bd;
	}

	//==========================================
	// バフ情報を返す
	//------------------------------------------
	// Buff GetBuffDatas()
	//==========================================
	public	Buff	GetBuffDatas()
	{
		Buff			bf = new Buff();
		BuffData		bd = new BuffData();

		// Calls GetBuffData for every effect id and adds a result through Buff.SetBuff only when
		// its id is not empty. An id missing from GetBuffData's switch, such as BU010 itself,
		// returns bd as constructed.
		for( int i = 0;i<effect.Count;i++ ){
			BuffData bfset = GetBuffData( effect[i].id );
			bd = bfset;
			if( bfset != null && bd.id != string.Empty ){		
				bf.SetBuff( bd );
			}
		}
		for( int i = 0;i<bf.data.Count ;i++){
			Debug.Log( "********** GetBuffDatas bf[" + i + "] = " + bf.data[i].id );	
		}
		return bf;
	}

	//==============================
	// CheckAttPassive( int id, int idx, int typ, int atr, int sw )
	//	攻撃側のパッシブスキルチェック
	//		000->	id		= キャラクターＩＤ
	//		001->	idx		= スロット開始位置
	//		002->	typ		= スロットの種別(物理・魔法)
	//		003->	atr		= 属性
	//		004->	sw		= 0:条件なし 1:配列が開始位置未満 2:配列が以降
	//==============================
	public	int	CheckAttPassive( int id, int idx, int typ, int atr, int sw )
	{
		// index stays -1 unless every gate below passes, which gives the -1000 result.
		int index = -1;
		if( characters == id ){
			// movement.condition picks the slot rule: 0 always passes, 1 passes only when idx is
			// below sw, and 2 only when idx is sw or more. For example, with condition 1 and sw 3,
			// idx 2 passes and idx 3 fails.
			if( movement.condition == 0 || 
				( movement.condition == 1 && idx  < sw ) || 
				( movement.condition == 2 && idx >= sw ) ){
				// Only typ 0 is handled, with atr 0–5 selecting PA024–PA029; any other typ or atr
				// gives -1000.
				switch( typ ){
				case 0:
					switch( atr ){
					case 0:
						index = effect.FindIndex(b => b.id == "PA024" );
						break;
					case 1:
						index = effect.FindIndex(b => b.id == "PA025" );
						break;
					case 2:
						index = effect.FindIndex(b => b.id == "PA026" );
						break;
					case 3:
						index = effect.FindIndex(b => b.id == "PA027" );
						break;
					case 4:
						index = effect.FindIndex(b => b.id == "PA028" );
						break;
					case 5:
						index = effect.FindIndex(b => b.id == "PA029" );
						break;
					}
					break;
				}
			} else {	 
			}
		}

		// -1000 means no passive applies, which callers can tell apart from a real bonus of 0. The
		// result is power + growth × level of the first matching effect, not GetPower.
		return index != -1 ? effect[index].power + effect[index].growth * level : -1000;
	}

	//==============================
	// CheckDefPassive( int id, int idx, int typ, int atr, int sw )
	//	防御側のパッシブスキルチェック
	//		000->	id		= キャラクターＩＤ
	//		001->	idx		= スロット開始位置
	//		002->	typ		= スロットの種別(物理・魔法)
	//		003->	atr		= 属性
	//		004->	sw		= 0:条件なし 1:配列が開始位置未満 2:配列が以降
	//==============================
	public	int	CheckDefPassive( int id, int idx, int typ, int atr, int sw )
	{
		int index = -1;
		if( characters == id ){
			if( movement.condition == 0 || 
				( movement.condition == 1 && idx  < sw ) || 
				( movement.condition == 2 && idx >= sw ) ){
				// Same gates as CheckAttPassive, but atr 0–5 selects PA018–PA023.
				switch( typ ){
				case 0:
						switch( atr ){
						case 0:
							index = effect.FindIndex(b => b.id == "PA018" );
							break;
						case 1:
							index = effect.FindIndex(b => b.id == "PA019" );
							break;
						case 2:
							index = effect.FindIndex(b => b.id == "PA020" );
							break;
						case 3:
							index = effect.FindIndex(b => b.id == "PA021" );
							break;
						case 4:
							index = effect.FindIndex(b => b.id == "PA022" );
							break;
						case 5:
							index = effect.FindIndex(b => b.id == "PA023" );
							break;
						}
						break;
				}
			} else {	 
			}
		}

		return index != -1 ? effect[index].power + effect[index].growth * level : -1000;
	}

	//==============================
	// CheckPassive( int id, int idx,  string sid, int sw )
	//	パッシブスキルチェック
	//		000->	id		= キャラクターＩＤ
	//		001->	idx		= スロット開始位置
	//		002->	sid		= エフェクト識別ＩＤ
	//		003->	sw		= 0:条件なし 1:配列が開始位置未満 2:配列が以降
	//==============================
	public	int	CheckPassive( int id, int idx,  string sid, int sw )
	{
		int index = -1;

		if( characters == id ){
			if( movement.condition == 0 || 
				( movement.condition == 1 && idx  < sw ) || 
				( movement.condition == 2 && idx >= sw ) ){
				// Looks up whatever effect id sid holds, with the same gates and the same -1000
				// result.
				index = effect.FindIndex(b => b.id == sid );
			}
		}

		return index != -1 ? effect[index].power + effect[index].growth * level : -1000;
	}

	//==========================================
	// 回復スキルパワーの計算
	//==========================================
	public	int		CalPowRepair()
	{
		int power = 0;
		foreach( SkillEffect se in effect ){
			// Adds GetPower(level) over every RE001–RE004 effect; 0 when there are none.
			if( se.id == "RE001" || se.id == "RE002" || se.id == "RE003" || se.id == "RE004" ){
				power += se.GetPower( level );
			}
		}
		return power;
	}

	//========================================
	// CheckLevelUp
	//	スキルをレベルアップ出来るか判定
	//========================================
	public	bool	CheckLevelUp()
	{
		return ( level < maxLevel ) ? true : false;
	}

	//========================================
	// LevelUp
	//	スキルをレベルアップする処理
	//========================================
	public	void	LevelUp()
	{
		if( CheckLevelUp() ){
			level++;
		}
	}

	//========================================
	// CheckLevelUpUsePoint
	//	スキルをレベルアップする時に使う素質ポイント
	//========================================
	public	int		CheckLevelUpUsePoint()
	{
		// The next level costs (level+1) × usePoint, e.g. level 2 with usePoint 3 costs 9; -1 once
		// level reaches maxLevel.
		return CheckLevelUp() ? ( level+1 )*usePoint : -1;
	}

	//========================================
	// ReductUsePoint
	//	現在のレベルまでに使った素質ポイントの合計
	//========================================
	public	int		ReductUsePoint()
	{
		// The sum of those costs from level 0, i.e. 1+2+…+level times usePoint. level × (level+1)
		// is always even, so the division is exact; level 3 with usePoint 3 gives 6 × 3 = 18 =
		// 3+6+9.
		return ( (level*(level+1))/2*usePoint);
	}

	//========================================
	// CheckUse
	//	スキルが使用可能か判定
	//========================================
	public	bool	CheckUse()
	{
		// Usable only when both counters are at zero or below.
		return charge<=0 && recast <= 0 ? true : false;
	}
	//========================================
	// ChargeSet
	//	チャージターンを設定する処理
	//========================================
	public	void	ChargeSet()
	{
		charge = chargeBasic;
	}
	//========================================
	// ChargeDec
	//	チャージターンを減らす処理
	//========================================
	public	void	ChargeDec()
	{
		// Never goes below 0, and a negative value is raised to 0 on the next call.
		charge = charge>0 ? charge - 1 : 0;
	}
	//========================================
	// RecastSet
	//	クールダウンターンを設定する処理
	//========================================
	public	void	RecastSet()
	{
		recast = recastBasic;
	}
	//========================================
	// RecastDec
	//	クールダウンターンを減らす処理
	//========================================
	public	void	RecastDec()
	{
		// Same clamp as ChargeDec.
		recast = recast>0 ? recast - 1 : 0;
	}
	//========================================
	// SkillInit
	//	チャージターンを初期化する処理
	//========================================
	public	void	SkillInit()
	{
		// Resets only charge; recast keeps its current value.
		ChargeSet();
	}

}
