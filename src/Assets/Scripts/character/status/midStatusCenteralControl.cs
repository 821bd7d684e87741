/*
 * Holds only a public selected index, starting at 0, with empty lifecycle methods.
 */
using UnityEngine;




using UnityEngine.UI;

using DG.Tweening;



public class midStatusCenteralControl : MonoBehaviour {
	public int selectId=0;
	
	void Start(){
	}
	void Update(){
		
	}
}
