/*
 * Test buttons jump to fixed root nodes: top, battle and event0 to event4. Each method names the
 * node with RootManager.nextRootNode, then moves with goRootNode, so the name is set before the
 * move.
 */
using UnityEngine;

using RootManagers;

/// <summary>
/// コントロール:前ビルド
/// </summary>
public class rpgtest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void toTop(){
		RootManager.nextRootNode("top");
		RootManager.goRootNode();
	}
	public void toBattle(){
		RootManager.nextRootNode("battle");
		RootManager.goRootNode();
	}
	public void toEvent0(){
		RootManager.nextRootNode("event0");
		RootManager.goRootNode();
	}
	public void toEvent1(){
		RootManager.nextRootNode("event1");
		RootManager.goRootNode();
	}
	public void toEvent2(){
		RootManager.nextRootNode("event2");
		RootManager.goRootNode();
	}
	public void toEvent3(){
		RootManager.nextRootNode("event3");
		RootManager.goRootNode();
	}
	public void toEvent4(){
		RootManager.nextRootNode("event4");
		RootManager.goRootNode();
	}
}
