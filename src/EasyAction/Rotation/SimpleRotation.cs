/*
 * Turns the attached transform every frame while IsStarted is true, in the way switchw selects.
 * Left and Right spin about the local up axis. PanLR and PanUD swing the local Y or X Euler angle
 * back and forth between 0 and angles with a sine ease-in-out. In the pan modes, timeCount and
 * flip carry the sweep's progress and direction from one frame to the next.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour
{

	public enum SimpleRotationType
	{
		Left,
		Right,
		PanLR,
		PanUD,
		PanLRUD
	}
	
	public SimpleRotationType	switchw;

	/// <summary>
	/// Left and Right use this as a speed in degrees per second. The pan modes use it as the length
	/// of one sweep in seconds.
	/// </summary>
	public float time = 1.0f;
	public float angles = -45;
	private float timeCount;
	private bool flip;
	public bool IsStarted;

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		// タイムのカウントの初期化
		timeCount = 0.0f;
		// While flip is false the sweep runs from 0 toward angles, so the first swing starts at 0.
		flip = false;		// 開始時の挙動用フラグ
	}

	public void SetStart(bool s)
	{
		IsStarted = s;
	}

	// Update is called once per frame
	void Update ()
	{
		if(IsStarted)
		{

			switch (switchw) {
			case SimpleRotationType.Left:
				transform.Rotate(Vector3.up * time * Time.deltaTime);
				break;

			case SimpleRotationType.Right:
				transform.Rotate(-Vector3.up * time * Time.deltaTime);
				break;
				
			case SimpleRotationType.PanLR:
				
				// The reset happens on the frame after timeCount passes time, so the previous
				// frame was drawn at ratio 1 before the direction reverses.
				if( timeCount > time ) {
					timeCount = 0.0f;
					flip = !flip;
				}
				
				timeCount += Time.deltaTime;
				
				// Example: with time 2 and timeCount 0.5 the ratio is 0.25, and the eased value of
				// that ratio picks a point between 0 and angles.
				float ratio1 = timeCount/time;
				if( ratio1 > 1 ) {
					ratio1 = 1;
				}
				
				float ease1 = EasingUtil.Easing.EaseInOut(ratio1, EasingUtil.EasingType.Sine);

				float val;
				if( flip ) {
					val = Mathf.Lerp(angles, 0, ease1 );
				}else{
					val = Mathf.Lerp(0, angles, ease1 );
				}
				transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, val, transform.localEulerAngles.z );
				break;
				
			case SimpleRotationType.PanUD:
				
				
				if( timeCount > time ) {
					timeCount = 0.0f;
					flip = !flip;
				}
				
				timeCount += Time.deltaTime;
				
				float ratio2 = timeCount/time;
				if( ratio2 > 1 ) {
					ratio2 = 1;
				}
				
				float ease2 = EasingUtil.Easing.EaseInOut(ratio2, EasingUtil.EasingType.Sine);

				float val2;
				if( flip ) {
					val2 = Mathf.Lerp(angles, 0, ease2 );
				}else{
					val2 = Mathf.Lerp(0, angles, ease2 );
				}
				transform.localEulerAngles = new Vector3( val2, transform.localEulerAngles.y, transform.localEulerAngles.z );
				break;
				
			case SimpleRotationType.PanLRUD:
				break;
			}
		}
	}
}
