using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 行動制限スキル記録クラス
/// </summary>
[System.SerializableAttribute]
public class UseSkillList {
  private List<int> useList;


  /// <summary>
  /// コンストラクタ
  /// </summary>
  public UseSkillList() {
    this.useList = new List<int>();
  }


  /// <summary>
  /// 行動制限スキルをセット
  /// </summary>
  /// <param name="sid"></param>
  public void AddUseSkill(int sid) {
    this.useList.Add(sid);
  }


  /// <summary>
  /// 行動制限スキルを取得
  /// </summary>
  public List<int> GetUseSkill() {
    // Returns the stored list itself, so a caller's edits change it.
    return this.useList;
  }


  /// <summary>
  /// 行動制限スキルを削除
  /// </summary>
  /// <param name="idx"></param>
  public void RemoveAtUseSkill(int idx) {
    // An idx outside the list throws ArgumentOutOfRangeException.
    this.useList.RemoveAt(idx);
  }


  /// <summary>
  /// 行動制限スキルを削除
  /// </summary>
  /// <param name="id"></param>
  public void RemoveIDUseSkill(int id) {
    // Only the first match is removed, since duplicates can be added. An id that is not found is
    // ignored.
    int idx = this.useList.FindIndex(a => a == id);
    if (idx > -1) {
      this.useList.RemoveAt(idx);
    }
  }


  /// <summary>
  /// 行動制限スキルを削除
  /// </summary>
  public void ClearUseSkill() {
    this.useList.Clear();
  }
}
