/*
 * Test hooks that shake a chosen party block of a memberStatusViewControl. shaketest shakes for
 * five seconds with amplitude dnum and then chains punchtest, a second five-second shake with
 * amplitude 100 on each axis.
 */
using UnityEngine;



using UnityEngine.UI;

using DG.Tweening;

public class unitblocktest : MonoBehaviour {

	public int num =0;
	public Vector3 dnum;
	public memberStatusViewControl mem;


	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void shaketest(){

		unitBlockControl uni=mem.panels [num].GetComponent<unitBlockControl> ();

		uni.startShake (5.0f,new Vector3( dnum.x,dnum.y,dnum.z),() =>	punchtest() );
	}
	public void shakestoptest(){

		unitBlockControl uni=mem.panels [num].GetComponent<unitBlockControl> ();
		uni.stopShake ();
	}

	public void punchtest(){

		unitBlockControl uni=mem.panels [num].GetComponent<unitBlockControl> ();
		uni.startShake (5.0f,new Vector3( 100,100,100),null);
	}


}
