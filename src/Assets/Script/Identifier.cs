using UnityEngine;

/// <summary>
/// モンスター識別クラス
/// </summary>
[System.SerializableAttribute]
public class Identifier {
  public int id;            //モンスターID
  public int count;         //同一モンスターの出現数


  /// <summary>
  /// 初期化
  /// </summary>
  public Identifier() {
    // An id of -1 with count 0 marks an unset identifier.
    this.id = -1;
    this.count = 0;
  }


  /// <summary>
  /// 初期化
  /// </summary>
  public Identifier(int idno) {
    // The first appearance counts as 1.
    this.id = idno;
    this.count = 1;
  }


  /// <summary>
  /// 初期化
  /// </summary>
  /// <param name="dat"></param>
  public Identifier(Identifier dat) {
    this.id = dat.id;
    this.count = dat.count;
  }


  /// <summary>
  /// params
  /// </summary>
  /// <param name="dat"></param>
  public void Set(Identifier dat) {
    this.id = dat.id;
    this.count = dat.count;
  }


  /// <summary>
  /// モンスターID
  /// </summary>
  /// <param name="idno"></param>
  public void Set(int idno) {
    this.id = idno;
    this.count = 1;
  }


  /// <summary>
  /// カウントアップ
  /// </summary>
  /// <returns></returns>
  public int Inc() {
    return this.count += 1;
  }


  /// <summary>
  /// アルファベットカウント終了チェック
  /// </summary>
  public bool CheckCountEnd() {
    // The check is inclusive, so counting ends once count reaches 45.
    return (this.count >= 45) ? true : false;
  }
}
