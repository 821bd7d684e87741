/*
 * Shows a text and restarts its Animator state from the beginning. play writes txt to this
 * object's Text component and plays "textAnim" on layer 0 at normalized time 0. With the default
 * empty argument it first picks one of six fixed help texts, since Random.Range(0,6) on integers
 * returns 0 to 5. A null argument is not replaced.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem
{
    public class GeneText : MonoBehaviour
    {
        private string animPattern = "textAnim";
        
        public void Start(){
        
        }
        
        public void play(string txt = ""){
            //ランダムテキスト表示実験用
            if(txt == string.Empty){
                int rnd = Random.Range(0,6);
                switch(rnd){
                    case 0:
                        txt = "コマンドを発行して効果を発動させるスキル。発動には設定されているMPを消費し、リキャストタイム(再使用時間)が終了するまで再使用できない。";
                        break;
                    case 1:
                        txt = "対象のHPを回復。ＳＰが残っている場合に限り、戦闘不能からの蘇生も行う。";
                        break;
                    case 2:
                        txt = "LG(ﾘﾐｯﾄｹﾞｰｼﾞ)が100になるとLP(ﾘﾐｯﾄﾎﾟｲﾝﾄ)が1加算される。LPの最大値は3。";
                        break;
                    case 3:
                        txt = "スキル発動後は再使用時間が発生し、その間は同一スキルを再使用できない。";
                        break;
                    case 4:
                        txt = "攻撃側から防御側への隊列距離によってダメージ係数に補正がかかる。";
                        break;
                    case 5:
                        txt = "単体攻撃は、ﾀｰｹﾞｯﾄされた敵ｸﾞﾙｰﾌﾟ内で、最もHPの低い敵が選択される。";
                        break;
                }
            }
            Debug.Log("テキスト：" + txt);
            GetComponent<Text>().text = txt;
            GetComponent<Animator>().Play(animPattern,0,0);
        }
        public void clear(){
                    
        }
        public void stop(){
            
        }
    }
}
