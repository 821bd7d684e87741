using UnityEngine;

/// <summary>
/// Holds no state and only exposes char6click for UI events.
/// </summary>
public class charControl : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void char6click(){
	}
}
