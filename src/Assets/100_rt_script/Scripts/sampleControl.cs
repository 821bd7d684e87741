/*
 * Defines a serializable backlog record and a component that runs a start-up sequence once. Awake
 * takes the record from gameDatas. Start raises a flag that the first Update consumes to call
 * cutsStart, which starts execSceneView to wait a few frames.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using RootManagers;

/// <summary>
/// コントロール:シーン管理(店舗風)
/// <para>	browser,sound,load,save,options,trophy,■玩具■ </para>
/// </summary>
[Serializable]
public class sampleControlControlSaveTemp{
	public List<String> backLog; //バックログ
	public List<String> backLogVoice; //バックログおしゃべり

	public sampleControlControlSaveTemp() {
		this.backLog		= new List<String>();
		this.backLogVoice	= new List<String>();
	}
}


public class sampleControl : MonoBehaviour {

	private sampleControlControlSaveTemp tempData;

	bool	cutsStartCall;			//()シーン開始処理の動作トリガー

	void Awake() {
		tempData = gameDatas.Instance.tflg.GetObject<sampleControlControlSaveTemp>();
		cutsStartCall = false;
	}

	// Use this for initialization
	void Start () {
		cutsStartCall = true;
	}

	// Update is called once per frame
	void Update () {
		// Clearing the flag before the call makes cutsStart run only once, on the first Update
		// after Start rather than inside Start.
		if (cutsStartCall) {
			cutsStartCall = false;
			cutsStart();
		}

	}

	IEnumerator snapScreen() {

		//1フレーム待っておかないと画面が作られていない
		//他人が使っているゲームオブジェクトを削除する場合、1フレーム次の処理にしておかないとエラーが発生する
		yield return 0;
	}

	IEnumerator execSceneView() {

		// Three snapScreen runs of one frame each, then one more frame.
		yield return StartCoroutine(snapScreen());
		yield return StartCoroutine(snapScreen());
		yield return StartCoroutine(snapScreen());

		yield return 0;
	}

	// ここから演出開始が入り乱れる。
	void cutsStart() {

		cutsStartCall = false;
		StartCoroutine(execSceneView());
	}

}
