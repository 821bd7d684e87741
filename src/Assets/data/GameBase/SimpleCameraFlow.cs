/*
 * While IsStarted is true, tilts this object toward the mouse each frame. The screen centre gives
 * no turn, the right edge turns it limitAngleW degrees about Y and the top edge turns it
 * limitAngleH degrees negative about X.
 */
using UnityEngine;

public class SimpleCameraFlow : MonoBehaviour {
	public bool		IsStarted;
	public float	limitAngleW = 30.0f;
	public float	limitAngleH = 30.0f;

	// Use this for initialization
	void Start () {
		
	}
	public void SetStart(bool s) {
		IsStarted = s;
	}
	
	// Update is called once per frame
	void Update () {
		if(IsStarted) {
			Vector3 mousePosition = Input.mousePosition;
			float camRotX, camRotY;
			camRotX = ((mousePosition.x - Screen.width * 0.5f ) / (Screen.width * 0.5f) ) * limitAngleW;
			camRotY = -((mousePosition.y - Screen.height * 0.5f ) / (Screen.height * 0.5f) ) * limitAngleH;
			transform.localEulerAngles = new Vector3(camRotY, camRotX, 0.0f);
		}
	}
}
