/*
 * Relays Unity pointer and drag callbacks on this object to events assigned in the inspector, so
 * other components can react without implementing the handler interfaces themselves. Pointer enter
 * and exit are received but do nothing.
 */
using UnityEngine;

using System;



using UnityEngine.UI;

using DG.Tweening;

using UnityEngine.EventSystems;



public class memberStatusDrugControl : MonoBehaviour,IPointerExitHandler,IPointerEnterHandler,IEventSystemHandler,IPointerClickHandler,IBeginDragHandler,IDragHandler, IEndDragHandler
{

	/// <summary>
	/// The concrete serializable subclass is what lets a UnityEvent with a PointerEventData
	/// argument be assigned in the inspector.
	/// </summary>
	[Serializable]
	public class PointerEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }
	public PointerEvent onBeginDrag;
	public PointerEvent onEndDrag;
	public PointerEvent onDrag;
	public PointerEvent onPointerClick;

	void Start ()
	{
	
	}

	void Update () 
	{
	
	}
	public void OnBeginDrag(PointerEventData eventData)
	{
		//クリック開始時実行
		onBeginDrag.Invoke(eventData);
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		//クリック終了時実行
		onEndDrag.Invoke(eventData);
	}
	public void OnDrag(PointerEventData eventData)
	{
		//ドラッグ中も実行
		onDrag.Invoke(eventData);
	}
	public void OnPointerClick(PointerEventData eventData)
	{
		onPointerClick.Invoke(eventData);
		//クリックで実行
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		//画像の上のポインタが入ったら実行
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		//画像の上のポインタが出たら実行
	}

}
