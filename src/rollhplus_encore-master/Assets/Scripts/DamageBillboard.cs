/*
 * Shows an integer as a row of digit quads cut from a 4×4 texture atlas, then removes itself after
 * a wait. SetValue rebuilds the MeshFilter's mesh with one quad per decimal digit. Start waits for
 * a main camera, then runs WaitMethod, which ends on any key or mouse press or, outside click
 * mode, after a timeout. WaitMethod then calls DeleteObject, whose upward move calls TweenStop on
 * completion to destroy the object. The wait length and click mode come from the mainmenu
 * component found in Awake.
 */
using System.Collections;
using UnityEngine;

namespace BattleSystem
{
    	/// <summary>
	/// クリックで消えるダメージ表示の制御。
	/// </summary>
	public class DamageBillboard : MonoBehaviour
	{
        // 対象カメラ
        Camera targetCamera;
        // カメラのトランスフォーム
	    Transform _cameraTransform;
        // 自分のトランスフォーム
	    Transform _transform;
        // 親のトランスフォーム
        Transform _pTransform;
        // 設定されるメッシュ
        Mesh mesh;
        // メッシュの頂点
        Vector3[] ver;
        // メッシュの三角形
	    int[] tri;
        // メッシュのUV
        Vector2[] uv;
        // 開始時刻
        float startTime;
        // 表記変更フラグ
        bool flg;
        // メインメニュー
        mainmenu mm;
        // 敵コントローラ
        MobController mc;
        // プレイヤーコントローラ
        PlayerController pc;
        // 待機中フラグ
        private bool isRunning;

        // Use this for initialization
        void Awake()
        {
            // Awake runs before Start, so these lookups are done before the Start coroutine reads
            // them; a missing named object makes the chained GetComponent call throw.
            mesh = gameObject.GetComponent<MeshFilter>().mesh;
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            mc = GameObject.Find("MobController").GetComponent<MobController>();
            pc = GameObject.Find("PlayerController").GetComponent<PlayerController>();
        }
        
        IEnumerator Start()
        {
            // Camera.main can be null for the first frames, so the coroutine polls once per frame
            // and nothing below runs until a camera is found.
            while (targetCamera == null)
            {
                targetCamera = Camera.main;
                yield return null;
            }
            _cameraTransform = targetCamera.transform;
            _transform = transform;
            startTime = Time.time;

            // Delayed attacks use a fifth of the wait and ignore click mode: with a wait of 2 the
            // object is released after 0.4 seconds or at the first press; when lastAttack2 is set
            // the normal wait and click setting apply.
            if((mc.delayAttack || pc.delayAttack) && !mm.lastAttack2){
                StartCoroutine(WaitMethod(false ,mm.wait*0.2f, new System.Action(() => DeleteObject())));
            }else{
                StartCoroutine(WaitMethod(mm.click ,mm.wait, new System.Action(() => DeleteObject())));
            }
        }

        private IEnumerator WaitMethod(bool click ,float waitTime, System.Action action)
        {
            // A second call while one is waiting returns at once without calling its action.
            if (isRunning) yield break;  //待機中は待機それ以上にコルーチンを飛ばさない
            isRunning = true;
        
            if(click){
                while (!Input.anyKeyDown)
                {
                    yield return null;
                }
            }else{
                // timer sums Time.deltaTime and the check is strict: with waitTime 0.4 and
                // 0.25-second frames timer reaches 0.25, then 0.5, so the loop exits in the second
                // frame.
                float timer = 0.0f;
                while (!Input.anyKeyDown)
                {
                    timer += Time.deltaTime;
                    if (timer > waitTime) break;
                    yield return null;
                }
            }
            action();
            isRunning = false;
        }

        /// <summary>
        /// オブジェクトの消去
        /// </summary>
        public void DeleteObject()
        {
            // Moves the object 1 unit up over 2.5 × waitTimePar() seconds; iTween calls TweenStop
            // by name when the move ends, so renaming that method leaves the object undestroyed.
            iTween.MoveBy(gameObject,iTween.Hash("y",1f,"time",2.5f*mm.waitTimePar(),"easeType",iTween.EaseType.easeOutExpo,"oncomplete","TweenStop","oncompletetarget",gameObject));
            // Fades to transparent white over 1 second after a 0.5-second delay, alongside the
            // move.
            iTween.ColorTo(gameObject,iTween.Hash("color",new Color(1,1,1,0),"time",1f,"delay",0.5f));
        }

        private void TweenStop()
        {
            iTween.Stop(gameObject);
            Destroy(gameObject);
        }

        /// <summary>
        /// 数値を設定する
        /// </summary>
        /// <param name="value">表示する数値</param>
	    public void SetValue(int value)
	    {
            //メッシュの生成
            CreateMesh(value);

            // メッシュの設定
	        mesh.vertices = ver;
	        // Vertices are assigned before triangles so each index in tri refers to an existing
	        // vertex when the triangles are set.
	        mesh.triangles = tri;
	        mesh.uv = uv;
	    }
	
        /// <summary>
        /// メッシュを生成
        /// </summary>
        /// <param name="value"></param>
	    void CreateMesh(int value)
	    {
		    // テクスチャの1枚の大きさ
		    float charSize = 0.6f;
		    // 生成するキャンバスのサイズ
		    float canvasSize = 0.5f;
		    // 文字同士が重なるための補正値（1で補正無し）
		    float charOffset = -0.25f;
		    // 画像全体の横文字数
		    float uvLine     = 4.0f;
		    // 画像全体の縦文字数
		    float uvRow      = 4.0f;
		    // One quad per character: 305 gives 3 digits, 12 vertices, 18 triangle indices and 12
		    // UVs.
		    string str = value.ToString();
		
		    // 桁数
		    int digits = str.Length;
		
		    // 各頂点情報の生成
		    ver = new Vector3[digits * 4];
		    tri = new int[digits * 6];
		    uv  = new Vector2[digits * 4];
		    // Left edge of the unshifted row: for 3 digits -(0.6 / 2) × 3 = -0.9, so the quads
		    // would span -0.9 to 0.9.
		    float charSizeHalf = (charSize / 2) * -digits;
		    float tmpCharOffset = 0;
		    // Each quad is 0.6 wide and 1 tall; the offset -0.25 × (i - (digits - 1) / 2) pulls
		    // digits toward the centre so neighbours overlap. For 3 digits the offsets are 0.25, 0
		    // and -0.25, giving spans -0.65..-0.05, -0.3..0.3 and 0.05..0.65.
		    for (int i = 0; i < digits; i++)
		    {
			    // 表記崩れを補正するオフセットを生成
			    tmpCharOffset = charOffset * (i - (digits-1) / 2.0f);
			
			    // 頂点情報をそれぞれ設定
			    ver[i * 4]     = new Vector3(charSizeHalf + charSize * i + tmpCharOffset, canvasSize, 0);
			    // Quad i's vertices are top-left, bottom-left, top-right, bottom-right at offsets
			    // 0-3; the triangle and UV indices depend on this order.
			    ver[i * 4 + 1] = new Vector3(charSizeHalf + charSize * i + tmpCharOffset, -canvasSize, 0);
			    ver[i * 4 + 2] = new Vector3(charSizeHalf + charSize * (i+1) + tmpCharOffset, canvasSize, 0);
			    ver[i * 4 + 3] = new Vector3(charSizeHalf + charSize * (i+1) + tmpCharOffset, -canvasSize, 0);
			
			    // 三角形情報を設定
			    tri[i * 6] = i * 4 + 1;
			    // Triangles (1,0,2) and (1,2,3) are clockwise seen from negative z, which Unity
			    // renders as the front face.
			    tri[i * 6 + 1] = i * 4 + 0;
			    tri[i * 6 + 2] = i * 4 + 2;
			    tri[i * 6 + 3] = i * 4 + 1;
			    tri[i * 6 + 4] = i * 4 + 2;
			    tri[i * 6 + 5] = i * 4 + 3;
			
			    // uv情報を設定
			    int charIndex = int.Parse(str.Substring(i, 1));

			    // Digit d uses atlas column d % 4 and row floor(d / 4) counted from the top: for
			    // 6, u spans 0.5 to 0.75 and v runs from 0.75 at the top to 0.5 at the bottom.
			    uv[i * 4] = new Vector2(0 + 1.0f / uvLine * (charIndex % uvLine), 1 - 1.0f / uvRow * Mathf.Floor(charIndex / uvRow));
			    uv[i * 4 + 1] = new Vector2(0 + 1.0f / uvLine * (charIndex % uvLine), 1 - 1.0f / uvRow * (Mathf.Floor(charIndex / uvRow) + 1));
			    uv[i * 4 + 2] = new Vector2(0 + 1.0f / uvLine * (charIndex % uvLine + 1), 1 - 1.0f / uvRow * Mathf.Floor(charIndex / uvRow));
			    uv[i * 4 + 3] = new Vector2(0 + 1.0f / uvLine * (charIndex % uvLine + 1), 1 - 1.0f / uvRow * (Mathf.Floor(charIndex / uvRow) + 1));
		    }
	    }
    }
}
