/*
 * Bobs a level-up marker upward in a looping iTween move. Once the result screen reports viewEnd,
 * it puts the marker back at the position and scale it started with. Start records that position
 * in vec before any tween runs, and AnimStart sets startMark so that Update restores it only once.
 */
using UnityEngine;

namespace BattleSystem
{
public class LevelUpAnim : MonoBehaviour {

    private mainmenu mm ;
    private BattleResult br ;

    public int M ;                          //どのユニットに属するかを表す

    private bool startMark = false ;        //Update()でスタート位置にそろえるかのマーカー
    private Vector3 vec = new Vector3() ;   //スタート地点


	// Use this for initialization
	void Start () {
        mm = GameObject.Find ("MainMenu").GetComponent<mainmenu> ();
        br = GameObject.Find ("resultBG").GetComponent<BattleResult> ();
        vec = transform.position ;
	}
	
	// Update is called once per frame
	void Update () {
        //リザルト画面が表示完了したなら表示位置を介入しない場所へ移動させる
        if( br.viewEnd && startMark == true ){
            iTween.Stop(gameObject) ;
            transform.localScale = new Vector3( 1f, 1f, 1f ) ;
            // Stopping the tween leaves the object wherever the loop happened to be, so the
            // recorded start position is written back explicitly.
            transform.position = vec ;
            startMark = false ;
        }
	}

    public void AnimStart(){
        startMark = true ;              //位置ログを取る開始

        //Jumpによる上昇タイプのイージング
        iTween.MoveBy(gameObject, iTween.Hash("y", 15, "time", 0.75f, "easeType", iTween.EaseType.easeOutExpo, "looptype", iTween.LoopType.loop)) ;
    }
}
}
