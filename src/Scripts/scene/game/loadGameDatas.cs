using UnityEngine;

using System.Collections.Generic;

public class loadGameDatas : MonoBehaviour {

	// Use this for initialization
	void Awake () {

	}
	// Use this for initialization
	void Start () {

		// Runs in Start, which Unity calls after every Awake in the scene.
		List<ItemDataSet> dt = gameDatas.Instance.loadJsonDataSets<ItemDataSet>();


	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
