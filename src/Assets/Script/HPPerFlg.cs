/*
 * Tracks a four-stage HP-percentage trigger and a list of restricted skills. The stages fire at
 * 80, 60, 40 and 20 percent, and idx points at the active one. CheckHPPer latches the stage's flag
 * once the given percent reaches its threshold and reports whether that stage still needs its
 * pattern. Callers then OR pattern bits in through SetUsePattern, and once the stage's value
 * reaches 3 the pointer moves on. Skill restrictions are kept in a UseSkillList and passed
 * straight through to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UseHPPer管理クラス
/// </summary>
[System.SerializableAttribute]
public class HPPerFlg {
  /// <summary>
  /// Active stage, 0 to 3; it only moves forward, and only in SetUsePattern.
  /// </summary>
  private int idx;
  /// <summary>
  /// HP-percent thresholds, one per stage, in falling order.
  /// </summary>
  private List<int> chkHP;
  /// <summary>
  /// Per-stage latch; once set it is never cleared here, even if HP goes back up.
  /// </summary>
  private List<bool> chkFlg;
  /// <summary>
  /// Per-stage bit set built up by SetUsePattern; a value of 3 or more marks the stage as done.
  /// </summary>
  private List<int> usePattern;
  private UseSkillList useSkill;


  /// <summary>
  /// コンストラクタ
  /// </summary>
  public HPPerFlg() {
    this.idx = 0;
    this.chkHP = new List<int> { 80, 60, 40, 20 };
    this.chkFlg = new List<bool> { false, false, false, false };
    this.usePattern = new List<int> { 0, 0, 0, 0 };
    this.useSkill = new UseSkillList();
  }


  /// <summary>
  /// 行動制限スキルをセット
  /// </summary>
  /// <param name="sid"></param>
  public void AddUseSkill(int sid) {
    this.useSkill.AddUseSkill(sid);
  }


  /// <summary>
  /// 行動制限スキルを取得
  /// </summary>
  public List<int> GetUseSkill() {
    return this.useSkill.GetUseSkill();
  }


  /// <summary>
  /// 行動制限スキルを削除
  /// </summary>
  /// <param name="idx"></param>
  public void RemoveAtUseSkill(int idx) {
    this.useSkill.RemoveAtUseSkill(idx);
  }


  /// <summary>
  /// 行動制限スキルを削除
  /// </summary>
  /// <param name="id"></param>
  public void RemoveIDUseSkill(int id) {
    this.useSkill.RemoveIDUseSkill(id);
  }


  /// <summary>
  /// 行動制限を削除
  /// </summary>
  public void ClearUseSkill() {
    this.useSkill.ClearUseSkill();
  }


  /// <summary>
  /// HP％フラグ取得
  /// </summary>
  /// <returns></returns>
  public List<bool> GetChkFlg() {
    // Returns a copy, so callers cannot change the latches through it.
    return new List<bool>(this.chkFlg);
  }


  /// <summary>
  /// HP％から使用するか確認する
  /// </summary>
  /// <param name="per"></param>
  /// <returns></returns>
  public bool CheckHPPer(int per) {
    bool retf = false;
    Debug.Log("chkHP[" + this.idx + "] = " + this.chkHP[this.idx]
            + "    usePattern[" + this.idx + "] = " + this.usePattern[this.idx]);
    //HPを超えたことがあったらフラグを立てる
    if (per <= this.chkHP[this.idx]) {
      // A percent equal to the threshold counts, e.g. 80 with the first stage.
      this.chkFlg[this.idx] = true;
    }
    //フラグが立っており、かつ、UseHPPer定義が可能であればリターンする準備を行う
    if (this.chkFlg[this.idx] && (this.usePattern[this.idx] < 3)) {
      // A latched stage stays usable until its pattern reaches 3; at the last stage, once 3 is
      // reached, this is false for good.
      retf = true;
    }
    Debug.Log("retf = " + retf);
    return retf;
  }


  /// <summary>
  /// UseHPPer定義を設定する
  /// </summary>
  /// <param name="typ"></param>
  /// <returns></returns>
  public int SetUsePattern(int typ) {
    // Bits accumulate, e.g. 1 then 2 gives 3, which completes the stage.
    this.usePattern[this.idx] |= typ;
    Debug.Log("SetUsePattern(" + typ + ")    usePattern[" + this.idx + "] = " + this.usePattern[this.idx]);
    // At the last stage idx stays at 3, so later calls keep reading the completed value.
    if (this.usePattern[this.idx] >= 3) {
      //UseHPPer定義完了時の処理
      this.idx = (this.idx + 1 < this.usePattern.Count) ? this.idx + 1 : this.idx;
    }
    Debug.Log("idx = " + this.idx);
    // This reads the stage after any advance, so completing a stage usually returns the next
    // stage's 0 rather than 3.
    return this.usePattern[this.idx];
  }


  /// <summary>
  /// UseHPPer定義を取得する
  /// </summary>
  /// <returns></returns>
  public int GetUsePattern() {
    Debug.Log("GetUsePattern()    usePattern[" + this.idx + "] = " + this.usePattern[this.idx]);
    return this.usePattern[this.idx];
  }


  /// <summary>
  /// UseHPPer定義をクリアする
  /// </summary>
  public void ClearUsePattern() {
    // Resets only the current stage; earlier stages and all latches keep their values.
    this.usePattern[this.idx] = 0;
  }
}
