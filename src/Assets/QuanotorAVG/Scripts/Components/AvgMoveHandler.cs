/*
 * Positions, colors and animates one scene object (sprite, UI image, prefab holder or camera) from
 * avgViewImageData records, using DOTween. Immediate placement goes through setData2Transform and
 * setData2Color; when the first move entry asks for a timed move, getMoveData swaps in that
 * entry's pose, and setMoveTween or setCamMoveTween then tweens toward the record's own transform
 * and color. toNext and m_tweenImage are shared by setMoveTween and stopTween so a running move
 * can carry over into the next record instead of restarting. An optional second SpriteRenderer
 * mirrors every color change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AvgSystem
{
	public class AvgMoveHandler : ComponentsControlBase
	{
		public enum loopString
		{
			none,
			loop,
			pingPong,
		}

		/// <summary>
		/// moveMode values are ordinals of this enum, so reordering members changes what every
		/// stored moveMode means; linear is 21, spring 22, shake 32 and punch 33.
		/// </summary>
		public enum typeString
		{
			easeInQuad,
			easeOutQuad,
			easeInOutQuad,
			easeInCubic,
			easeOutCubic,
			easeInOutCubic,
			easeInQuart,
			easeOutQuart,
			easeInOutQuart,
			easeInQuint,
			easeOutQuint,
			easeInOutQuint,
			easeInSine,
			easeOutSine,
			easeInOutSine,
			easeInExpo,
			easeOutExpo,
			easeInOutExpo,
			easeInCirc,
			easeOutCirc,
			easeInOutCirc,
			linear,
			spring,
			easeInBounce,
			easeOutBounce,
			easeInOutBounce,
			easeInBack,
			easeOutBack,
			easeInOutBack,
			easeInElastic,
			easeOutElastic,
			easeInOutElastic,
			shake,
			punch,
		};

		/// <summary>
		/// Ease looked up by moveMode in setPosTween; it holds 32 entries, and shake, punch and
		/// spring never reach that lookup.
		/// </summary>
		List<Ease> typeStrings = new List<Ease>()
		{
			Ease.InQuad,
			Ease.OutQuad,
			Ease.InOutQuad,
			Ease.InCubic,
			Ease.OutCubic,
			Ease.InOutCubic,
			Ease.InQuart,
			Ease.OutQuart,
			Ease.InOutQuart,
			Ease.InQuint,
			Ease.OutQuint,
			Ease.InOutQuint,
			Ease.InSine,
			Ease.OutSine,
			Ease.InOutSine,
			Ease.InExpo,
			Ease.OutExpo,
			Ease.InOutExpo,
			Ease.InCirc,
			Ease.OutCirc,
			Ease.InOutCirc,
			Ease.Linear,
			Ease.OutBounce,
			Ease.InBounce,
			Ease.OutBounce,
			Ease.InOutBounce,
			Ease.InBack,
			Ease.OutBack,
			Ease.InOutBack,
			Ease.InElastic,
			Ease.OutElastic,
			Ease.InOutElastic,
		};

		/// <summary>
		/// Optional second renderer whose color is kept equal to spriteRenderer's in every color
		/// update and tween.
		/// </summary>
		[SerializeField] SpriteRenderer m_spriteChild;

		/// <summary>
		/// Each of these looks up the component on every access.
		/// </summary>
		public SpriteRenderer spriteRenderer { get { return gameObject.GetComponent<SpriteRenderer>(); } }
		public Light light { get { return gameObject.GetComponent<Light>(); } }
		public Animation animations { get { return gameObject.GetComponent<Animation>(); } }
		public SpriteBillboard spriteBillboard { get { return gameObject.GetComponent<SpriteBillboard>(); } }

		public SpriteRenderer spriteChild{
			get { return m_spriteChild; }
			set { m_spriteChild = value; }
		}

		/// <summary>
		/// Takes the other handler's SpriteRenderer as this object's mirrored renderer.
		/// </summary>
		public void SetSpriteParent(AvgMoveHandler path)
		{
			m_spriteChild = path.spriteRenderer;
		}

		//文字列での enum ValueType の指定から int を返す
		public static int typeString2Index(string p) {
			// Exact, case-sensitive match against typeString member names, returning the ordinal
			// or -1; "linear" gives 21, "Linear" gives -1.
			string[] arr = Enum.GetNames(typeof(typeString));
			for(int i = 0; i < arr.Length; i++)
			{
				if (arr[i].Equals(p)) {
					return i;
				}
			}
			return -1;
		}
		///////////////////////////////////////////////////////////

		public bool toNext;

		public override void ResetControlComponents()
		{
		}

		public override void SetControlComponents()
		{

		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Kills tweens targeting this GameObject without completing them and releases the current
		/// sprite through binaryLoad; objects without a SpriteRenderer skip both.
		/// </summary>
		void OnDisable()
		{
			if (spriteRenderer != null)
			{
				DOTween.Kill(this.gameObject, false);
				binaryLoad.DestroySprite(spriteRenderer.sprite);
			}
		}

		public void updatePng2Sprite2(string image, float pw, float ph, binaryLoad.LoadType md)
		{
			binaryLoad.updatePng2Sprite(spriteRenderer, image, pw, ph, md);
		}

		/// <summary>
		/// With ed set, dt is applied exactly as stored; without it, the first move entry's pose
		/// and color are applied when a timed move is pending, and a null dt hides the sprite.
		/// </summary>
		public void updatePng2SpriteData(avgViewImageData dt, float pw, float ph, binaryLoad.LoadType md, bool ed)
		{
			if (ed)
			{
					if (dt != null)
					{
						SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
						binaryLoad.updatePng2Sprite(sr, dt.image, pw, ph, md);
						sr.enabled = dt.enable;

						setData2Transform(dt);
						setData2Color(dt);
					}
			}
			else
			{
					if (dt != null)
					{
						binaryLoad.updatePng2Sprite(spriteRenderer, dt.image, pw, ph, md);
						spriteRenderer.enabled = dt.enable;

						avgViewImageData d = getMoveData(dt);

						setData2Transform(d);
						setData2Color(d);
					}
					else
					{
						spriteRenderer.enabled = false;
					}
			}
		}

		public void updateCam2Transform(avgViewImageData dt)
		{
			if (dt != null)
			{
				avgViewImageData d = getMoveData(dt);

				setData2Transform(d);
			}
		}

		public void updateCam2TransformEdit(avgViewImageData dt)
		{
			if (dt != null)
			{
				setData2Transform(dt);
			}
		}

		public void updatePng2ImageData(avgViewImageData dt, float pw, float ph, binaryLoad.LoadType md)
		{
			if (dt != null)
			{
				Image img = this.gameObject.GetComponent<Image>();
				binaryLoad.updatePng2Image(img, dt.image, pw, ph, md);
				img.enabled = dt.enable;

				setData2Transform(dt);
			}
		}

		// Prefab用
		GameObject clone = null;

		/// <summary>
		/// Keeps at most one instantiated prefab under this object. Unity names an instance after
		/// its source plus "(Clone)", so image "fx/rain" keeps an existing "rain(Clone)" and
		/// replaces any other; an empty image destroys the instance.
		/// </summary>
		public void updatePrefab2Data(avgViewImageData dt, binaryLoad.LoadType md)
		{
			if (dt != null)
			{
				GameObject obj = null;

				Debug.Log("dt.image= " + dt.image);

				if (clone == null)
				{
					if (dt.image != string.Empty)
					{
						obj = binaryLoad.Load<GameObject>(dt.image + ".prefab", md);
						if (obj != null)
						{
							clone = (GameObject)Instantiate(obj, this.transform.position, Quaternion.identity);
							clone.transform.parent = this.gameObject.transform;
						}

						Debug.Log("prefab= " + obj);
					}

					Debug.Log("clone= " + clone);
				}
				else if (dt.image == string.Empty)
				{
					DestroyImmediate(clone);
					clone = null;
				}
				else if (Path.GetFileNameWithoutExtension(dt.image) + "(Clone)" != clone.name)
				{
					DestroyImmediate(clone);
					obj = binaryLoad.Load<GameObject>(dt.image + ".prefab", md);
					if (obj != null)
					{
						clone = (GameObject)Instantiate(obj, this.transform.position, Quaternion.identity);
						clone.transform.parent = this.gameObject.transform;
					}
				}

				// The transform is applied to this object even when no prefab was loaded.
				setData2Transform(dt);
			}
		}

		// 移動データの取得
		public bool IsMoveData(avgViewImageData d)
		{
			// True only when the first move entry has a positive duration and is neither shake nor
			// punch, which start from wherever the object already is. moveData must be non-null;
			// an empty list gives false.
			bool ret = false;
			if (d.moveData.Count > 0 && d.moveData[0].moveTime > 0.0f)
			{
				// 移動モードは直接引き渡し
				if (d.moveData[0].moveMode == (int)typeString.shake || d.moveData[0].moveMode == (int)typeString.punch)
				{
				}
				else
				{
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the record built from the first move entry when IsMoveData holds, otherwise the
		/// record itself.
		/// </summary>
		public avgViewImageData getMoveData(avgViewImageData d)
		{
			avgViewImageData ret = null;

			if (IsMoveData(d))
			{
				ret = d.moveData[0].getAvgViewImageData();
			}
			else
			{
				ret = d;
			}

			return ret;
		}
			
		// 従来の移動処理
		// 移動
		public void setData2Transform(avgViewImageData p)
		{
			// All three values are local, so the pose is relative to the parent.
			this.transform.localPosition = p.transform.position.toVector3();
			this.transform.localScale = p.transform.scale.toVector3();
			this.transform.localEulerAngles = p.transform.rotation.toVector3();
		}

		// 色
		public void setData2Color(avgViewImageData p)
		{
			spriteRenderer.color = p.color.toColor();

			if (m_spriteChild != null)
			{
				m_spriteChild.color = spriteRenderer.color;
			}
		}




		private void OnColorUpdated(Color color)
		{
			spriteRenderer.color = color;
			if (m_spriteChild != null)
			{
				m_spriteChild.color = spriteRenderer.color;
			}
		}



		///////////////////////////////////////////////////////////
		/// Tween処理

		avgViewImageData m_tweenImage = null;

		// 移動中断
		public void stopTween()
		{
			// Running tweens are killed and toNext cleared unless the current move is flagged to
			// continue into the next record, in which case they keep playing. Either way the
			// record is forgotten.
			if (m_tweenImage == null)
			{
				return;
			}
			else if(toNext == false || m_tweenImage.moveData.Count <= 0)
			{
				this.transform.DOKill(false);
				spriteRenderer.DOKill(false);
				if (m_spriteChild != null)
				{
					m_spriteChild.DOKill(false);
				}

				toNext = false;
			}
			m_tweenImage = null;
		}

		public void setMoveTween(avgViewImageData f)
		{
			// 設定なし
			if (f == null)
			{
				return;
			}

			// 中断している最中なら
			// 設定を書き換えずに
			// そのまま引き継ぐ
			m_tweenImage = f;

			// While a continuing move runs, the new record only refreshes toNext from its first
			// entry and no new tween starts, so the motion carries on. moveData must hold at least
			// one entry.
			if (toNext)
			{
				toNext = m_tweenImage.moveData[0].moveNext;
				return;
			}

			// 移動設定
			avgViewImageMoveData d = m_tweenImage.moveData[0];
			toNext = m_tweenImage.moveData[0].moveNext;

			this.transform.DOKill(false);

			switch ((typeString)d.moveMode)
			{
				// Spring shakes position, rotation and scale around their current values, with
				// strengths from the entry's transform, 10 vibrations and 90 degrees of
				// randomness.
				case typeString.spring:
					{
						this.transform.DOShakePosition(d.moveTime, d.transform.position.toVector3(), 10, 90, false)
							.SetDelay(d.moveDelay);
						this.transform.DOShakeRotation(d.moveTime, d.transform.rotation.toVector3(), 10, 90)
							.SetDelay(d.moveDelay);
						this.transform.DOShakeScale(d.moveTime, d.transform.scale.toVector3(), 10, 90)
							.SetDelay(d.moveDelay);
					}
					break;
				case typeString.shake:
					{
						Vector3 vec = d.transform.position.toVector3();
						Vector3 pos = this.transform.position;
						var array = new List<Vector3>();

						float range = 0.05f;
						float x = 0.0f;
						float y = 0.0f;
						float z = 0.0f;
						// Builds 300 world-space points around the current position, each axis
						// random within plus or minus the entry's position value. A value within
						// 0.05 of the previous offset is flipped and scaled by 1.5 to force a
						// visible jump: previous x 0.2 and new 0.22 give -0.33.
						for (int i = 0; i < 300; i++)
						{
							float rx = UnityEngine.Random.Range(-vec.x, vec.x);
							float ry = UnityEngine.Random.Range(-vec.y, vec.y);
							float rz = UnityEngine.Random.Range(-vec.z, vec.z);

							if (x - range <= rx && rx <= x + range)
							{
								x = rx * 1.5f * -1.0f;
							}
							else
							{
								x = rx;
							}
							if (y - range <= ry && ry <= y + range)
							{
								y = ry * 1.5f * -1.0f;
							}
							else
							{
								y = ry;
							}
							if (z - range <= rz && rz <= z + range)
							{
								z = rz * 1.5f * -1.0f;
							}
							else
							{
								z = rz;
							}
							array.Add(new Vector3(pos.x + x, pos.y + y, pos.z + z));
						}
						// Each pass takes ten times moveTime, ignores moveDelay and yoyos forever
						// until killed.
						float sec = 10 * d.moveTime;
						//生成したパスを辿る
						this.transform.DOPath(array.ToArray(), sec, type: PathType.Linear, pathMode: PathMode.Full3D, resolution: 10).SetLoops(-1, LoopType.Yoyo);
					}
					break;
				case typeString.punch:
					{
						// Punch kicks by the entry's vectors and springs back, with 10 vibrations
						// and elasticity 1.
						this.transform.DOPunchPosition(d.transform.position.toVector3(), d.moveTime, 10, 1.0f, false)
							.SetDelay(d.moveDelay);
						this.transform.DOPunchRotation(d.transform.rotation.toVector3(), d.moveTime, 10, 1.0f)
							.SetDelay(d.moveDelay);
						this.transform.DOPunchScale(d.transform.scale.toVector3(), d.moveTime, 10, 1.0f)
							.SetDelay(d.moveDelay);
					}
					break;
				// Other modes tween toward the record's own transform and color from wherever the
				// object currently is.
				default:
					{
						setPosTween(m_tweenImage);
						setColorTween(m_tweenImage);
					}
					break;
			}
		}

		/// <summary>
		/// Camera variant of setMoveTween: no toNext carry-over, spring and punch leave scale
		/// alone, and no color tween starts.
		/// </summary>
		public void setCamMoveTween(avgViewImageData f)
		{
			// 設定なし
			if (f == null)
			{
				return;
			}

			// 移動設定
			m_tweenImage = f;
			avgViewImageMoveData d = m_tweenImage.moveData[0];

			this.transform.DOKill(false);

			switch ((typeString)d.moveMode)
			{
				case typeString.spring:
					{
						this.transform.DOShakePosition(d.moveTime, d.transform.position.toVector3(), 10, 90, false)
							.SetDelay(d.moveDelay);
						this.transform.DOShakeRotation(d.moveTime, d.transform.rotation.toVector3(), 10, 90)
							.SetDelay(d.moveDelay);
					}
					break;
				case typeString.shake:
					{
						Vector3 vec = d.transform.position.toVector3();
						Vector3 pos = this.transform.position;
						var array = new List<Vector3>();

						float range = 0.05f;
						float x = 0.0f;
						float y = 0.0f;
						float z = 0.0f;
						for (int i = 0; i < 300; i++)
						{
							float rx = UnityEngine.Random.Range(-vec.x, vec.x);
							float ry = UnityEngine.Random.Range(-vec.y, vec.y);
							float rz = UnityEngine.Random.Range(-vec.z, vec.z);

							if (x - range <= rx && rx <= x + range)
							{
								x = rx * 1.5f * -1.0f;
							}
							else
							{
								x = rx;
							}
							if (y - range <= ry && ry <= y + range)
							{
								y = ry * 1.5f * -1.0f;
							}
							else
							{
								y = ry;
							}
							if (z - range <= rz && rz <= z + range)
							{
								z = rz * 1.5f * -1.0f;
							}
							else
							{
								z = rz;
							}
							array.Add(new Vector3(pos.x + x, pos.y + y, pos.z + z));
						}
						float sec = 10 * d.moveTime;
						//生成したパスを辿る
						this.transform.DOPath(array.ToArray(), sec, type: PathType.Linear, pathMode: PathMode.Full3D, resolution: 10).SetLoops(-1, LoopType.Yoyo);
					}
					break;
				case typeString.punch:
					{
						this.transform.DOPunchPosition(d.transform.position.toVector3(), d.moveTime, 10, 1.0f, false)
							.SetDelay(d.moveDelay);
						this.transform.DOPunchRotation(d.transform.rotation.toVector3(), d.moveTime, 10, 1.0f)
							.SetDelay(d.moveDelay);
					}
					break;
				default:
					{
						setPosTween(m_tweenImage);
					}
					break;
			}
		}

		/// <summary>
		/// Tweens position (local), rotation and scale to f's transform over moveTime after
		/// moveDelay, with the Ease at moveMode. moveLoop 0 plays once, 1 restarts forever and 2
		/// goes back and forth forever; any other value starts nothing, as do shake, punch and
		/// spring.
		/// </summary>
		public void setPosTween(avgViewImageData f)
		{
			if (f == null)
			{
				return;
			}

			avgViewImageMoveData d = f.moveData[0];

			switch ((typeString)d.moveMode)
			{
				case typeString.shake:
				case typeString.punch:
				case typeString.spring:
					break;
				default:
					{
						switch (d.moveLoop)
						{
							case 0:
								this.transform.DOLocalMove(f.transform.position.toVector3(), d.moveTime, false)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(0);
								this.transform.DORotate(f.transform.rotation.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(0);
								this.transform.DOScale(f.transform.scale.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(0);
								break;
							case 1:
								this.transform.DOLocalMove(f.transform.position.toVector3(), d.moveTime, false)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Restart);
								this.transform.DORotate(f.transform.rotation.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Restart);
								this.transform.DOScale(f.transform.scale.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Restart);
								break;
							case 2:
								this.transform.DOLocalMove(f.transform.position.toVector3(), d.moveTime, false)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Yoyo);
								this.transform.DORotate(f.transform.rotation.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Yoyo);
								this.transform.DOScale(f.transform.scale.toVector3(), d.moveTime)
									.SetDelay(d.moveDelay)
									.SetEase(typeStrings[d.moveMode])
									.SetLoops(-1, LoopType.Yoyo);
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Snaps the sprite to the first move entry's color, then fades linearly to f's color over
		/// moveTime after moveDelay; the mirrored renderer gets the same start and fade. Earlier
		/// sprite color tweens are killed first so they don't compete with the new one.
		/// </summary>
		public void setColorTween(avgViewImageData f)
		{
			if (f == null)
			{
				return;
			}

			avgViewImageMoveData d = f.moveData[0];

			// ストップ
			spriteRenderer.DOKill(false);

			// タイプを取得
			typeString t = (typeString)d.moveMode;

			// 色設定
			spriteRenderer.color = d.color.toColor();

			//Color Tween
			spriteRenderer.DOColor(f.color.toColor(), d.moveTime)
				.SetDelay(d.moveDelay)
				.SetEase(Ease.Linear);

			if(m_spriteChild != null)
			{
				// 色設定
				m_spriteChild.color = d.color.toColor();

				//Color Tween
				m_spriteChild.DOColor(f.color.toColor(), d.moveTime)
					.SetDelay(d.moveDelay)
					.SetEase(Ease.Linear);
			}
		}
	}
}
