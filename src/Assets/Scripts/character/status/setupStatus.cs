using UnityEngine;




using UnityEngine.UI;

using DG.Tweening;

using CoreSystem;

/// <summary>
/// Every override and both Find2Create overloads have empty bodies, so calling them has no effect.
/// </summary>
public class setupStatus : ComponentsControlBase {

	public override void ResetControlComponents(){
	}
	public override void SetControlComponents(){
	}

	public void Find2Create(string nm){
	}

	public void Find2Create(string nm, float x, float y){
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
