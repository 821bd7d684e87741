/*
 * Tracks the state of one battle: a running flag, type, result code, round counter, and target
 * party and activity index. StartBattle opens a battle at round 0, IncRound advances it, and
 * SetBattleResult records the outcome by name. Clear restores the idle defaults, and the copy
 * constructor and Set copy every field.
 */
using System;

[System.Serializable]
public class NTBattleInfo
{
	public bool	battleFlg;				// 戦闘中か戦闘でないか
	public int	battleType;				// 主人公のエンカウント時か、敵キャラのエンカウント時か
	public int	battleResult;			// 主人公の勝ち負け or 敵()の勝ち負け
	public int	battleRound;			// バトルの開始かターンの経過か
	public int	battlePartyNo;			// 戦闘対象となる敵パーティＩＤ
	public int	battleActIndex;			// 戦闘対象となるアクティビティインデックス（-1の場合は拾えない）

	public NTBattleInfo(){
		this.battleFlg			= false;
		this.battleType			= 0;
		this.battleResult		= 0;
		this.battleRound		= 0;
		this.battlePartyNo		= -1;
		this.battleActIndex		= -1;
	}
	public NTBattleInfo (NTBattleInfo dat) {
		this.battleFlg			= dat.battleFlg;
		this.battleType			= dat.battleType;
		this.battleResult		= dat.battleResult;
		this.battleRound		= dat.battleRound;
		this.battlePartyNo		= dat.battlePartyNo;
		this.battleActIndex		= dat.battleActIndex;
	}
	public int Result{
		get { return this.battleResult; }
	}
	public int BattleEnd{
		get {
			// Maps the stored code to 0 for Lose (-1), 1 for Win (10) and 2 for Esc (11), and to
			// -1 for anything else, including the idle 0.
			return this.battleResult == -1 ? 0 : (this.battleResult == 10 ? 1 : (this.battleResult == 11 ? 2 : -1));
		}
	}
	public void Set (NTBattleInfo dat) {
		this.battleFlg			= dat.battleFlg;
		this.battleType			= dat.battleType;
		this.battleResult		= dat.battleResult;
		this.battleRound		= dat.battleRound;
		this.battlePartyNo		= dat.battlePartyNo;
		this.battleActIndex		= dat.battleActIndex;
	}
	public void Clear(){
		this.battleFlg			= false;
		this.battleType			= 0;
		this.battleResult		= 0;
		this.battleRound		= 0;
		this.battlePartyNo		= -1;
		this.battleActIndex		= -1;
	}
	public bool CheckStart(){
		// StartBattle resets the round to 0, so this only turns true after the first IncRound.
		return this.battleRound == 1 ? true : false;
	}
	public bool CheckBattle(){
		return this.battleFlg;
	}
	public bool SetBattle(bool fl){
		return this.battleFlg = fl;
	}
	public bool CheckBattleResult(string s){
		// Enum.Parse matches member names case-sensitively by default and throws if s names no
		// member of Res.
		Res res = (Res)Enum.Parse(typeof(Res), s);
		return this.battleResult == (int)res ? true : false;
	}
	public int CheckBattleResult(){
		return this.battleResult;
	}
	public int GetRound(){
		return this.battleRound;
	}
    public bool StartBattle(int typ, int ptno, int actid)
    {
        this.SetBattle(true);
        this.battleType = typ;
        // battleResult is not reset here, so an earlier result stays until Clear or
        // SetBattleResult replaces it.
        this.battleRound = 0;
        this.battlePartyNo = ptno;
        this.battleActIndex = actid;
        return this.battleFlg;
    }
    public int SetBattleResult(string s)
    {
        Res res = (Res)Enum.Parse(typeof(Res), s);
        this.battleResult = (int)res;
        // Stores the Res code but returns the ResQ code for the same name: "Win" stores 10 and
        // returns 1.
        return GetBattleResultQ(s);
    }
    public int GetBattleResultQ(string s)
    {
        ResQ resq = (ResQ)Enum.Parse(typeof(ResQ), s);
        return (int)resq;
    }
    public int IncRound(){
		return this.battleRound+=1;
	}
	private enum Res {
		Lose	= -1,			// 負け
		Win		= 10,			// 勝
		Esc		= 11,			// 逃げる
		Dungeon	= 0,			//ここはＤｕｎｇｅｏｎだった
		Battle	= 1,			//ここはＤｕｎｇｅｏｎだった						他はＢａｔｔｌｅ
	}

	private enum ResQ {
		Lose = -1,          // 負け
		Win = 1,            // 勝
		Esc = 2,            // 逃げる
		Dungeon = 0,        //ここはＤｕｎｇｅｏｎだった
		/// <summary>
		/// Dungeon and Battle both return 0, so callers cannot tell them apart.
		/// </summary>
		Battle = 0,         //ここはＤｕｎｇｅｏｎだった						他はＢａｔｔｌｅ
	}
}
