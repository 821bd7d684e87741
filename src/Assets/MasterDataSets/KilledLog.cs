/*
 * Pairs an id with a running count: Set overwrites both, Add raises the count by the given amount,
 * and Comp tells whether the entry belongs to a given id.
 */
using System;

/// <summary>
/// 撃破記録クラス
/// </summary>
[Serializable]
public class KilledLog{
  //ID
  public int id = -1;
  //回数
  public int count = 0;
  //Constructor
  public KilledLog(){
    id = -1;
    count = 0;
  }
  public KilledLog(int d, int val){
    id = d;
    count = val;
  }
  public void Set(int d, int val){
    id = d;
    count = val;
  }
  public void Add(int val){
    count += val;
  }
  public bool Comp(int d){
    return id == d ? true : false;
  }
  public int GetId(){
    return id;
  }
  public int GetCount(){
    return count;
  }
}
