/*
 * Makes a unit's heart icon beat by looping an iTween scale pulse whose period shortens as that
 * unit's trust score rises. AnimStart sets startMark and starts the loop. Update waits until the
 * result screen reports viewEnd, then stops the tween and restores scale 1. Start must have found
 * resultBG first, because both paths read br.
 */
using UnityEngine;

namespace BattleSystem
{
public class HeartAnim : MonoBehaviour {

    private mainmenu mm ;
    private BattleResult br ;

    public int M ;                          //どのユニットに属するかを表す

    /// <summary>
    /// Makes the reset in Update run once per AnimStart rather than every frame after viewEnd.
    /// </summary>
    private bool startMark = false ;        //Update()でスタート位置にそろえるかのマーカー

    //Pulsationの値は小さいほど脈打つ勢いが速くなります
    private float pulsation = 0.97f;


	// Use this for initialization
	void Start () {
        mm = GameObject.Find ("MainMenu").GetComponent<mainmenu> ();
        br = GameObject.Find ("resultBG").GetComponent<BattleResult> ();
	}
	
	// Update is called once per frame
	void Update () {
        //リザルト画面が表示完了したならサイズを元に戻す
        if( br.viewEnd && startMark == true ){
            iTween.Stop(gameObject) ;
            transform.localScale = new Vector3( 1f, 1f, 1f ) ;
            startMark = false ;
        }
	}

    //サイズをパルスに応じて設定する
    void SetPulsation(){
        // Subtracts sqrt(trust[M])/10 from the stored pulsation and clamps the result at 0.15 s.
        // For example, trust 16 gives 0.97 - 0.4 = 0.57 s. The stored value is reduced in place,
        // so each further AnimStart shortens the period again.
        pulsation = pulsation - (float)( (System.Math.Sqrt(br.trust[M]) / 10 ) ) < 0.15f ? 0.15f : pulsation - (float)( (System.Math.Sqrt(br.trust[M]) / 10 ) ) ;
        Debug.Log( "pulsation[" + M + "]=" + pulsation + " / " + (float)( (System.Math.Sqrt(br.trust[M]) / 10 ) ) ) ;
    }
    public void AnimStart(){
        startMark = true ;              //位置ログを取る開始
        SetPulsation () ;               //投げキッススコアからパルス値を割り戻す

        //拡縮による鼓動のイージング
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.15f ,"y", 1.15f, "time", pulsation, "delay", 0.2f, "easeType", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.loop)) ;
    }
}
}
