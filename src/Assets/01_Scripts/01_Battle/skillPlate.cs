/*
 * Animates a skill-name plate in world space with a chain of iTween calls. `init` builds four
 * tween tables, mirrored by `direct`, and loads the plate and text sprites. `setPositon` puts both
 * objects at their starting pose. `onSkillPlateStart` starts the chain: the plate moves in, its
 * `oncomplete` runs `textMoving`, the text's `oncomplete` runs `plateDelete`, and the exit tween's
 * `oncomplete` runs `completed`, which resets everything for the next use. While the chain runs,
 * `moved` lets a left click skip to the end.
 */
using UnityEngine;
using System.Collections;
namespace BattleSystem{
	public class skillPlate : MonoBehaviour
	{
		
		private Vector3 plateStart, txtStart, startScale, endScale, rotate;
		/// <summary>
		/// Nothing in this class assigns it, so the enum's default (zero) value is used for every
		/// load.
		/// </summary>
		private binaryLoad.LoadType loadType;

		/// <summary>
		/// True mirrors the layout: the plate starts at x -14.47, the text starts at x -7, and the
		/// tilt is +10.25°. False uses the opposite signs.
		/// </summary>
		public bool direct = false;
		public int texture = 0;
		Hashtable plateMover, txtMover1, txtMover2, deleter;
		
		public UnityEngine.GameObject txtSprit;
		private bool moved = false;
		
		mainmenu mm;
		
		void Start ()
		{
			mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
			reset();
		}
		
		public void Update()
		{
			// Only a click during a running chain counts, because `completed` clears `moved`.
			if(moved && Input.GetMouseButtonDown(0)){
				moved = false;
				mm.clickSkip = true;
				
				Debug.Log("クリックスキップ:skillPlate");
				
				// テキスト消す用
				iTween.Stop(gameObject);
				iTween.Stop(txtSprit);
				GetComponent<Renderer>().material.color = new Color(1,1,1,0);
				txtSprit.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
				completed();
			}
		}
		
		/// <summary>
		/// Reads `mm.waitTimePar()`, so `mm` must be set first, as `Start` does before calling
		/// `reset`.
		/// </summary>
		public void init() {
			plateStart = direct
				?new Vector3(-14.47f, -3.62f, -4)
					:new Vector3(14.47f, -3.62f, -4);
			
			txtStart = direct
				?new Vector3(-7, 0, -4)
					:new Vector3(7, 0, -4);
			
			this.rotate = direct
				?new Vector3(0, 0, 10.25f)
					:new Vector3(0, 0, -10.25f);
			
			startScale = new Vector3(1.2f, 0.1f, 0);
			endScale = new Vector3(1.2f, 1f, 0);
			
			plateMover = new Hashtable();
			txtMover1 = new Hashtable();
			txtMover2 = new Hashtable();
			deleter = new Hashtable();
			
			plateMover.Add("position",new Vector3(0, -1f, -4));
			// Durations scale with `waitTimePar()`: a factor of 2 makes this move take 0.5
			// seconds.
			plateMover.Add("time", 0.25f * mm.waitTimePar());
			plateMover.Add("oncomplete", "textMoving");
			plateMover.Add("oncompletetarget", gameObject);
			plateMover.Add("easeType", "easeOutQuart");
			
			if(direct){
				txtMover1.Add("position", new Vector3(2.25f, 0, -4));
				txtMover2.Add("position", new Vector3(2.25f, 0, -4));
				deleter.Add("position", new Vector3(13.4f, 1.43f, -4));
			}else{
				txtMover1.Add("position", new Vector3(-2.25f, 0, -4));
				txtMover2.Add("position", new Vector3(-2.25f, 0, -4));
				deleter.Add("position", new Vector3(-13.4f, 1.43f, -4));
			}
			
			txtMover1.Add("time", 0.5f * mm.waitTimePar());
			txtMover2.Add("time", 2.5f * mm.waitTimePar());
			txtMover2.Add("delay", 0.45f);
			txtMover1.Add("oncomplete", "plateDelete");
			txtMover1.Add("oncompletetarget", gameObject);
			txtMover1.Add("easeType", "easeOutQuart");
			txtMover1.Add("islocal", true);
			txtMover2.Add("islocal", true);
			
			deleter.Add("time", 0.25f * mm.waitTimePar());
			// When the factor is 1, this move lines up with the fixed 0.25-second delay and fade
			// in `plateDelete`.
			deleter.Add("delay", 0.25f * mm.waitTimePar());
			deleter.Add("oncomplete", "completed");
			deleter.Add("oncompletetarget", gameObject);
			deleter.Add("easeType", "easeOutQuart");
			
			// Textures 0–2 pick a plate sprite, and any other value keeps the current one.
			switch(texture){
			case 0:
				GetComponent<SpriteRenderer>().sprite = binaryLoad.Load<Sprite>("btlCutin/uiBtl_plate_skill0.png", loadType);
				break;
			case 1:
				GetComponent<SpriteRenderer>().sprite = binaryLoad.Load<Sprite>("btlCutin/uiBtl_plate_skill1.png", loadType);
				break;
			case 2:
				GetComponent<SpriteRenderer>().sprite = binaryLoad.Load<Sprite>("btlCutin/uiBtl_plate_skill2.png", loadType);
				break;
			}
			
			txtSprit.GetComponent<SpriteRenderer>().sprite = loadPng2Sprite("btlCutin/skp000", 0.5f, 0.5f, loadType);
		}
		
		/// <summary>
		/// Returns null when no bytes load. Otherwise `LoadImage` replaces the 64×64 placeholder
		/// with the image's real size, and `pw`/`ph` set the pivot as fractions (0.5, 0.5 is the
		/// center). The sprite is named after the file, for example "skp000".
		/// </summary>
		public Sprite loadPng2Sprite(string path, float pw, float ph, binaryLoad.LoadType md)
		{
			byte[] bytes = binaryLoad.LoadBytes(path+".png", md);
			if(bytes!=null) {
				Texture2D texture2D = new Texture2D(64, 64, TextureFormat.ARGB32, false);
				texture2D.LoadImage(bytes);
				Sprite spr = Sprite.Create(texture2D, new Rect(0, 0, (float)texture2D.width, (float)texture2D.height), new Vector2(pw, ph));
				// 名前指定
				string filePath = System.IO.Path.GetFileNameWithoutExtension(path);
				spr.name = filePath;
				return spr;
			}
			return null;
		}
		
		public void onSkillPlateStart() {
			moved = true;
			iTween.MoveTo(gameObject, plateMover);
			// Grows y from `startScale`'s 0.1 to 1. The fixed 0.25-second delay matches the plate
			// move only when the factor is 1.
			iTween.ScaleTo(
				gameObject,
				iTween.Hash(
				"y", 1,
				"time", 0.5f,
				"delay", .25f
				)
				);
			
		}
		
		public void textMoving() {
			iTween.MoveTo(txtSprit, txtMover1);
			Debug.Log("textMoving");
		}
		
		public void plateDelete() {
			iTween.MoveTo(gameObject, deleter);
			iTween.FadeTo(
				gameObject,
				iTween.Hash(
				"a", 0,
				"time", 0.25f,
				"delay", 0.25f
				)
			);
			Debug.Log("plateDelete");
		}
		
		/// <summary>
		/// Clears `moved` so clicks stop skipping, then restores the starting pose through `reset`.
		/// </summary>
		public void completed() {
			
			moved = false;
			
			reset();
			
			Debug.Log("completed!");
		}
		
		/// <summary>
		/// The plate is placed in world space and the text in local space. Both get alpha 1 again
		/// because `plateDelete` faded the plate out.
		/// </summary>
		public void setPositon() {
			transform.position = plateStart;
			transform.localScale = startScale;
			transform.eulerAngles = this.rotate;
			GetComponent<Renderer>().material.color = new Color(1,1,1,1);
			txtSprit.transform.localPosition = txtStart;
			txtSprit.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
		}
		
		public void reset() {
			// `init` must run first because `setPositon` reads the vectors it computes.
			init();
			setPositon();
		}
		
	}
}
